/*
 * Startup driver and per-frame hub of the game. Awake fixes the resolution, sleep timeout and
 * frame rate. Start keeps the camera, UI root and light across scene loads, then chains
 * asynchronous steps: fetch the game name, fetch package info, choose the SDK path, optionally
 * check first publish and hotfixes, and finally run StartGame. StartGame creates the network, Lua,
 * avatar and movement managers and only then enables this component, so Update and LateUpdate
 * never reach those managers before they exist.
 */
using UnityEngine;
using BestHTTP.JSON;
using System.Collections.Generic;

public class CMainProgram : MonoBehaviour
{
    // 单件模式
    private static CMainProgram m_instance;                                 // 单件成员变量

	// 主程序管理器
	private CNetMonitor m_mgrNet;
	private CAvatarManager m_mgrAvatar;
	private CLuaManager m_mgrLua;
    private CPlayerMove m_mgrPlayerMove;
    private CCameraControl m_cameraCtrl;

    public static CMainProgram GetInstance()
	{
		return m_instance;
	}
	
	void Awake()
	{
        SetResolution();
        m_instance = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = GlobalPath.frameLimit;
        GameData.getInstance();
    }

	void Start()
	{
        // Stays disabled until StartGame, because Update and LateUpdate use managers that are
        // created there.
        m_instance.enabled = false;

        m_cameraCtrl = CCameraControl.GetInstance();
        DontDestroyOnLoad(m_cameraCtrl.mainCamera.gameObject);
        DontDestroyOnLoad(m_cameraCtrl.uiRoot);
        DontDestroyOnLoad(m_cameraCtrl.mLight);
        DB.GetInstance();
        CLoginManager.getInstance();
        GetGameName();
    }

    //---------------------------------first publish-------------------------------
    private void GetGameName()
    {
        CHTTPManager.GetHTTP(GlobalPath.GameNameURL(), new EVENT_ELEMENT((object data) => 
        {
            string msg = data as string;
            // A reply of "0" ends the startup chain here; any other reply becomes the game name
            // and the chain moves on.
            if (msg == "0")
            {
                DB.LogError("GetHTTP(); Game Name Fail.");
            }
            else
            {
                GlobalPath.SetGameName(msg);
                GetPackageInfo();
            }
        }), null);
    }

    private void GetPackageInfo()
    {
        // The last chosen server, kept in PlayerPrefs, goes into the package-info request.
        string lastServerJLCS = PlayerPrefs.GetString("LAST_SERVER_JLCS");
        string urlStr = GlobalPath.GetPackageInfoAndDefaultServer(lastServerJLCS);
        CHTTPManager.GetHTTP(urlStr, new EVENT_ELEMENT((object data) => 
        {
            GlobalPath.packageInfo = data as string;

            Debug.Log("GlobalPath.packageInfo ========================== " + GlobalPath.packageInfo) ;

            Dictionary<string, object> package = BestHTTP.JSON.Json.Decode(GlobalPath.packageInfo) as Dictionary<string, object>;
            // Hotfixing is turned off only when the package explicitly sends "0"; a missing key, or
            // a reply that is not a JSON object, leaves the flag as it was.
            if (package != null && package.ContainsKey("hotfix") && package["hotfix"].ToString() == "0")
            {
                GlobalPath.hotfix_flag = false;
            }
            StartSDK();
        }), null);
    }
    //---------------------------------first publish---------------------------------

    private void StartSDK()
    {
        // A platform_macro of 5 goes straight to StartGame without creating the SDK callback.
        if (GlobalPath.platform_macro == 5)
        {
            StartGame();
        }
        else
        {
            SDKCallback.getInstance(); //从新初始化

            // A relogin skips the version, first-publish and hotfix checks and starts at once.
            if (GlobalPath.isReLogin)
            {
                StartGame();
            }
            else
            {
                if (GlobalPath.IsInternalNotSDK)
                {
                    if (GlobalPath.firstPublish_flag)
                    {
                        CheckFirstPublish();
                    }
                    else
                    {
                        StartHotfixCheck();
                    }

                }
                else
                {
                    // On this path the method ends after Init without calling StartGame itself.
                    SDKInterface.Instance.Init();
                }

                // Set on every pass that is not a relogin, whichever branch ran.
                GlobalPath.isPhoneStatus = false;
			}
		}
	}

    private void StartHotfixCheck()
    {
        // Both versions must be integer strings, or int.Parse throws. For example, local 3 and
        // source 4 wipe the downloaded Lua and asset folders before the local data is updated.
        int localVersion = int.Parse(GameData.getInstance().GetLocalValue(GameData.key_bigVersion));
        int sourceVersion = int.Parse(GameData.getInstance().GetSourceValue(GameData.key_bigVersion));

        if (localVersion < sourceVersion)
        {
            // 删除原来文件
            if (GlobalPath.CheckLuaPath())
                Util.DeleteDirectory(GlobalPath.targetLuaPath, true);
            if (GlobalPath.CheckAssetPath())
                Util.DeleteDirectory(GlobalPath.targetAssetPath, true);

            GameData.getInstance().UpdateData();
        }

        // The hotfix check receives StartGame as the callback to run when it finishes.
        if (GlobalPath.hotfix_flag)
        { 
            CHotfixManager.GetInstance().CheckHotfix(StartGame);
        }
        else
        {
            StartGame();
        }
    }

    public void CheckFirstPublish()
    {
        int localVersion = int.Parse(GameData.getInstance().GetLocalValue(GameData.key_bigVersion));
        int sourceVersion = int.Parse(GameData.getInstance().GetSourceValue(GameData.key_bigVersion));

        // A newer packaged version skips the first-publish check and goes straight to the hotfix
        // step.
        if (localVersion < sourceVersion)
        {
            StartHotfixCheck();
        }
        else
        {
            CFirstPublishManager.GetInstance().CheckFirstPublish(StartHotfixCheck);
        }
    }
    
	/// <summary>
    /// 程序一开始启动的地方 webplayer版版本切换画面
	/// </summary>
	private void StartGame()
	{
        // Cleared so that a later pass runs the full checks again unless isReLogin is set anew.
        GlobalPath.isReLogin = false;

        m_mgrNet = CNetMonitor.getInstance();

        m_mgrLua = CLuaManager.getInstance();
        m_mgrAvatar = CAvatarManager.getInstance();
        m_mgrPlayerMove = CPlayerMove.GetInstance();
        m_mgrLua.InitLua("main");
        m_instance.enabled = true;
        CLoadSlider.Instance().CallLoadingTextureInfo();
    }
	
	void OnApplicationQuit()
	{
		// The network manager exists only once StartGame has run.
		if (m_mgrNet != null) m_mgrNet.Release();
	}

    /// <summary>
    /// 只支持宽屏
    /// </summary>
    private void SetResolution()
    {
        int width = Screen.currentResolution.width;
        int height = Screen.currentResolution.height;

        // Flips the width's parity by one pixel: 1920 becomes 1921 and 1081 becomes 1080. Height
        // is kept and fullscreen is requested.
        width = width % 2 == 0 ? width + 1 : width - 1;
        Screen.SetResolution(width, height, true);
    }

	void Update()
	{
        //-------------------------
		m_mgrNet.OnUpdate ();
		m_mgrAvatar.OnUpdate ();
        m_mgrPlayerMove.OnUpdate();
        // The Escape key, which Unity also reports for the Android back button, is forwarded to
        // the SDK callback.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            SDKCallback.getInstance().OnBackPressed();
        }
        //-------------------------
	}
	
	void LateUpdate()
	{
        //-------------------------
		m_mgrLua.OnUpdate();
		m_mgrAvatar.OnLateUpdate();
        m_cameraCtrl.OnLateUpdate();
		//-------------------------
    }
}
