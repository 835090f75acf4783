using UnityEngine;

/// <summary>
/// The loading screen: an object under the UI root that holds the tips, the background and the
/// progress while it is open.
/// </summary>
public class CLoadSlider
{
    private static CLoadSlider m_instance;

    private GameObject m_goSlider;
    private string m_strTips = string.Empty;
    private string m_strBgPath = string.Empty;
    private int m_iBgNum;
    private float m_fProgress;

    public static CLoadSlider Instance()
    {
        if (m_instance == null)
        {
            m_instance = new CLoadSlider();
        }
        return m_instance;
    }

    public void CreateLoadSliderUI()
    {
        if (m_goSlider == null)
        {
            m_goSlider = new GameObject("LoadSlider");
            m_goSlider.transform.parent = CCameraControl.GetInstance().uiRoot.transform;
        }
    }

    public void SetTextTips(string tips)
    {
        m_strTips = tips;
    }

    /// <summary>
    /// The background is one of num textures named path plus an index.
    /// </summary>
    public void SetTextureBg(string path, int num)
    {
        m_strBgPath = path;
        m_iBgNum = num;
    }

    public void UpdateProgress(float progress)
    {
        m_fProgress = progress;
    }

    public void CloseLoadSliderUI()
    {
        if (m_goSlider != null)
        {
            Object.Destroy(m_goSlider);
            m_goSlider = null;
        }
    }

    /// <summary>
    /// Hands the loading screen's background texture info on to Lua, which draws the later
    /// loading screens.
    /// </summary>
    public void CallLoadingTextureInfo()
    {
        CLuaManager.getInstance().CallFunction("LoadingTextureInfo", m_strBgPath, m_iBgNum);
    }
}
