/*
 * Singleton camera rig, exposed to Lua, that follows a target at a set distance and pitch, shakes
 * on request and eases distance changes. Awake finds the main and UI cameras, the light and the UI
 * containers by name, and turns the main camera and light off. CMainProgram calls OnLateUpdate
 * every frame once the game runs. SetDistance eases toward a new distance in small steps driven by
 * a Lua timer, and turning following off clears the per-layer culling set by SetViewsRange.
 */
using UnityEngine;

using System;
using SLua;
using Object = System.Object;
[CustomLuaClass]
public class CCameraControl : MonoBehaviour {

    private static CCameraControl m_instance;
    private float m_angleX = 40;
    private bool m_isFollow = true;
    private Vector3 m_rotateAxis = new Vector3(1, 0, 0);
    private Vector3 m_deltaPos = Vector3.zero;
    private float m_distance;
    /// <summary>
    /// 步进
    /// </summary>
    private float m_step;
    private int m_num;
    [DoNotToLua]
    public float m_activeDistance;
    private CVibrateInfo m_vibrateInfo;
    /// <summary>
    /// Direction cycle for shaking: an axis offset steps through plus, zero, minus and zero times
    /// its amplitude.
    /// </summary>
    private int[] m_offset = new int[]{1,0,-1,0};
    private int m_timerId;

    private Transform m_targetTrans;
    private Transform m_transform;
    public Camera mainCamera;
    public Camera uiCamera;
    public GameObject mLight;
    public GameObject uiRoot;
    public GameObject uiGame;
    public GameObject uiMain;
    public GameObject uiAlert;
    public GameObject uiFloat;
    public GameObject uiMask;
    private float[] m_viewsRange;

    public static CCameraControl GetInstance()
    {
        return m_instance;
    }
    [DoNotToLua]
    public static void RemoveInstance() { m_instance = null; }
    void Awake()
    {
        // The latest instance to wake becomes the singleton; GetInstance returns null before any
        // Awake has run.
        m_instance = this;
        m_transform = transform;
        m_vibrateInfo = new CVibrateInfo();
        mainCamera = GameObject.Find("Main Camera").camera;
        uiCamera = GameObject.Find("UICamera").camera;
        mLight = GameObject.Find("Directional light");
        uiRoot = GameObject.Find("UI Root");
        uiGame = GameObject.Find("Container_Game");
        uiMain = GameObject.Find("Container_Main");
        uiAlert = GameObject.Find("Container_Alert");
        uiFloat = GameObject.Find("Container_Float");

        uiMask = GameObject.Find("Container_Mask");
        mainCamera.enabled = false;
        mLight.light.enabled = false;
    }
    [DoNotToLua]
    public void OnLateUpdate()
    {
        if (m_isFollow && m_targetTrans)
        {
            // The pose is rebuilt from the target every frame: placed on the target, moved back
            // along world Z by m_distance, aimed at it, then swung around it about the X axis by
            // m_angleX degrees.
            m_transform.position = m_targetTrans.position;
            m_transform.position -= Vector3.forward * m_distance;
            m_transform.LookAt(m_targetTrans.position, Vector3.up);
            m_transform.RotateAround(m_targetTrans.position, m_rotateAxis, m_angleX);
            if (m_vibrateInfo.isVibrating)
            {
                RunVibrating();
            }
        }
        // The head UI update runs every frame, even when the camera is not following.
        CAvatarHeadUIManager.GetInstance().OnLateUpdate();
    }
    private void RunVibrating()
    {
        // delay counts down in seconds first; after that, vibrateTimes counts down as the shake's
        // remaining seconds.
        if (m_vibrateInfo.delay <= 0)
        {
            m_vibrateInfo.vibrateTimes -= Time.deltaTime;

            m_transform.localPosition -= m_deltaPos;

            // An axis picks its next offset only when its frame counter equals its period. With
            // vibrateXTimes 2 and vibrateX 0.1 the offset changes on frames 3, 5, 7 and so on,
            // taking 0.1, 0, -0.1 and 0 in turn.
            if (m_vibrateInfo.vibrateXLife == m_vibrateInfo.vibrateXTimes)
            {
                m_deltaPos.x = m_vibrateInfo.vibrateX * m_offset[m_vibrateInfo.directionX % 4];
                m_vibrateInfo.directionX++;
                m_vibrateInfo.vibrateXLife = 0;
            }
            if (m_vibrateInfo.vibrateYLife == m_vibrateInfo.vibrateYTimes)
            {
                m_deltaPos.y = m_vibrateInfo.vibrateY * m_offset[m_vibrateInfo.directionY % 4];
                m_vibrateInfo.directionY++;
                m_vibrateInfo.vibrateYLife = 0;
            }
            if (m_vibrateInfo.vibrateZLife == m_vibrateInfo.vibrateZTimes)
            {
                m_deltaPos.z = m_vibrateInfo.vibrateZ * m_offset[m_vibrateInfo.directionZ % 4];
                m_vibrateInfo.directionZ++;
                m_vibrateInfo.vibrateZLife = 0;
            }

            m_vibrateInfo.vibrateXLife++;
            m_vibrateInfo.vibrateYLife++;
            m_vibrateInfo.vibrateZLife++;

            m_transform.localPosition += m_deltaPos;

            // reset clears isVibrating, which ends the shake; delay is not touched by reset.
            if (m_vibrateInfo.vibrateTimes <= 0)
            {
                m_vibrateInfo.reset();
            }
        }
        else
        {
            m_vibrateInfo.delay -= Time.deltaTime;
        }
    }
    public void SetTargetTrans(Transform pTrans)
    {
        m_targetTrans = pTrans;
    }
    public void SetDistance(float pValue)
    {
        // An equal value is ignored, and the first distance, set while m_distance is still 0,
        // applies at once without easing.
        if (pValue == m_distance) { return; }
        m_activeDistance = pValue + 10;
        if (m_distance == 0) 
        {
            m_distance = pValue; 
            return;
        }
        // Starting a new ease cancels any one still running, so the steps always lead to the
        // newest value.
        if (m_timerId != 0) { SLua.LuaTimer.del(m_timerId); }
        // Steps of at most 0.2 units that end on the value: going from 10 to 11 gives 5 steps,
        // from 10 to 10.5 gives 3 of 1/6 each, ticked every 20 ms by the Lua timer.
        float maxStep = 0.2f;
        m_num = Mathf.CeilToInt(CMathX.Abs(pValue - m_distance) / maxStep);
        m_step = (pValue - m_distance) / m_num;
        m_timerId = SLua.LuaTimer.add(SLua.LuaSvr.mainState.L, 0, 20, TweenDistance);
    }
    private bool TweenDistance(int i)
    {
        // Returns false once the steps are used up; m_distance then equals the target up to float
        // rounding.
        if (m_num == 0) { return false; }
        m_distance += m_step;
        m_num--;
        return true;
    }
    /// <summary>
    /// 设置视距裁减
    /// </summary>
    public void SetViewsRange(float pValue)
    {
        if (m_viewsRange == null)
        {
            // One slot per layer; slots left at 0 fall back to the camera's far clip plane.
            m_viewsRange = new float[32];
        }
        m_viewsRange[11] = pValue;
        m_viewsRange[13] = pValue;
        m_viewsRange[14] = pValue;
        m_viewsRange[12] = pValue;
        // Applies to the camera on this object, which is not necessarily mainCamera.
        camera.layerCullDistances = m_viewsRange;
    }
    public bool IsFollow
    {
        get { return m_isFollow; }
        set 
        { 
            m_isFollow = value;
            // Turning following off also drops per-layer culling by assigning all zeros; turning
            // it back on does not restore it.
            if (!value)
            {
                if (m_viewsRange != null)
                {
                    m_viewsRange = null;
                    camera.layerCullDistances = new float[32];
                }
            }
        }
    }
    public CVibrateInfo VibrateInfo
    {
        set { m_vibrateInfo = value; }
    }
    public void SetAngleX(float pValue)
    {
        m_angleX = pValue;
    }
}
