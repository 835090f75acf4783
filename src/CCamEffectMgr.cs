/*
 * Runs timed full-screen effects on the main camera. GetInstance adds the manager, disabled, to
 * the main camera's object. Play enables it, adds the effect component for a type and wraps it
 * with its duration in milliseconds. LateUpdate adds each frame's milliseconds to every wrap and
 * destroys those whose time is up, and the manager disables itself once the list empties.
 * CheckExist keeps each type to at most one running wrap.
 */
using UnityEngine;
using System.Collections.Generic;
using SLua;

/// <summary>
/// 摄像机特效管理器
/// </summary>
[CustomLuaClass]
public class CCamEffectMgr : MonoBehaviour
{
    private static CCamEffectMgr m_instance;
    private static GameObject m_cam;
    private List<CamEffectWrap> m_camEffList;

    public static CCamEffectMgr GetInstance()
    {
        if (m_instance == null)
        {
            // Needs CCameraControl to exist already; the effect components are added to this same
            // camera object.
            m_cam = CCameraControl.GetInstance().mainCamera.gameObject;
            m_instance = m_cam.AddComponent<CCamEffectMgr>();
            m_instance.enabled = false;
        }

        return m_instance;
    }

    /// <summary>
    /// 播放特效
    /// </summary>
    /// <param name="pType">特效类型</param>
    /// <param name="pTime">持续毫秒数</param>
    public void Play(int pType, int pTime)
    {
        if (!enabled)
            Init();
        
        InnerPlay(pType, pTime);
    }

    /// <summary>
    /// 停止播放
    /// </summary>
    public void Stop(int pType)
    {
        if (enabled)
        {
            int len = m_camEffList.Count;

            CamEffectWrap tmp;

            // Searches from the end and removes the first match only; since a type never has two
            // wraps, one removal is enough.
            for (int i = len - 1; i >= 0; i--)
            {
                tmp = m_camEffList[i];

                if (tmp.type == pType)
                {
                    m_camEffList.RemoveAt(i);
                    tmp.Dispose();
                    return;
                }
            }
        }
    }

    private void Init()
    {
        enabled = true;

        if (m_camEffList == null)
            m_camEffList = new List<CamEffectWrap>();
    }

    private void InnerPlay(int pType, int pTime)
    {
        if (!CheckExist(pType))
        {
            // Only type 1 yields a component. For any other type the wrap holds null, yet it still
            // blocks replaying that type until it times out or is stopped.
            CCamEffectBase cam = AddCamEffect(pType);
            CamEffectWrap wrap = new CamEffectWrap(pType, pTime, cam);
            m_camEffList.Add(wrap);
        }
    }

    /// <summary>
    /// 特效类型是否已经存在〔重复观察战斗的时候会出现这种情况〕
    /// </summary>
    private bool CheckExist(int pType)
    {
        if (m_camEffList == null || m_camEffList.Count == 0) return false;

        CamEffectWrap cam;
        int len = m_camEffList.Count;

        for (int i = 0; i < len; i++)
        {
            cam = m_camEffList[i];

            if (cam.type == pType)
                return true;
        }

        return false;
    }

    private CCamEffectBase AddCamEffect(int pType)
    {
        CCamEffectBase cam = null;

        switch (pType)
        {
            case  1: cam = m_cam.AddComponent<CClassicFilmCam>(); break;
        }

        if (cam)
            cam.PlayEffect();

        return cam;
    }

    private void InnerStop()
    {
        enabled = false;
        m_camEffList.Clear();
    }

    void LateUpdate()
    {
        if (m_camEffList == null) return;

        // An empty list turns the manager off, so LateUpdate stops running until the next Play.
        if (m_camEffList.Count == 0)
        {
            InnerStop();
        }

        CheckTime();
    }

    private void CheckTime()
    {
        int len = m_camEffList.Count;
        CamEffectWrap cam;

        for (int i = len - 1; i >= 0; i--)
        {
            cam = m_camEffList[i];

            // Frame time is truncated to whole milliseconds: at 0.0167 s a frame adds 16, so a
            // 1000 ms effect ends on the 63rd frame, at 1008 ms.
            if (cam.AddTime(Mathf.FloorToInt(Time.deltaTime * 1000)))
            {
                // A wrap started with a time of 0 is never removed here; only Stop ends it.
                if (cam.remainTime != 0)
                {
                    m_camEffList.RemoveAt(i);
                    cam.Dispose();
                }
            }
        }
    }
}

/// <summary>
/// 摄像机特效的计时包装
/// </summary>
internal class CamEffectWrap
{
    public int type;
    public int remainTime;
    public CCamEffectBase CamEffect;
    private int m_passTime;

    public CamEffectWrap(int pType, int pRemain, CCamEffectBase pCamEff)
    {
        type = pType;
        remainTime = pRemain;
        CamEffect = pCamEff;
    }

    public void Dispose()
    {
        type = 0;
        remainTime = 0;
        Object.Destroy(CamEffect);
        CamEffect = null;
        m_passTime = 0;
    }

    /// <summary>
    /// 累加经过的毫秒数,到时返回true
    /// </summary>
    public bool AddTime(int pTime)
    {
        // Reports done once the running total reaches or passes remainTime; remainTime itself
        // never counts down.
        m_passTime += pTime;

        if (m_passTime < remainTime)
            return false;

        return true;
    }
}
