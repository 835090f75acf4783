/*
 * Connects press and release on child buttons named ui_btn1 to ui_btnN to two delegates and passes
 * each the pressed button's GameObject name.
 */
using UnityEngine;
using SLua;
[CustomLuaClass]
public class UISkillButtonSystem : MonoBehaviour
{
    [DoNotToLua]
    public delegate void sDelegate(string dc);
    public sDelegate EventCall_SkillBtn_Press;
    public sDelegate EventCall_SkillBtn_PressRelease;
    private GameObject gBtn;
    void Start()
    {
        gBtn = this.gameObject;
    }

    /// <summary>
    /// 添加按钮的方法，默认是4个，可以手动传值进来
    /// </summary>
    public void AddBtnEvents(int pNum = 4)
    {
        // AddBtnEvents can run before Start, so the host object is filled in here as well.
        if (gBtn == null)
        {
            gBtn = this.gameObject;
        }

        for (int i = 1; i <= pNum; i++)
        {

            // Numbering starts at 1; buttons that are missing are skipped.
            Transform tTra = gBtn.transform.FindChild("ui_btn" + i);

            if (tTra != null)
            {
                // Every call adds a new listener component, so calling this twice attaches two
                // listeners to each button.
                UIEventListener gUILis = tTra.gameObject.AddComponent<UIEventListener>();
                gUILis.onPress = OnSkillButtonPress;
            }

        }
    }

    void OnSkillButtonPress(GameObject pGo, bool pState)
    {
        // pState is true on press and false on release.
        if (pState == true)
        {
            if (EventCall_SkillBtn_Press != null)
                EventCall_SkillBtn_Press(pGo.name);

        }
        else
        {

            if (EventCall_SkillBtn_PressRelease != null)
                EventCall_SkillBtn_PressRelease(pGo.name);

        }
    }
}
