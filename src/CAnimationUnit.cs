/*
 * Tracks playback of one named animation clip: OnUpdate adds frame time to an elapsed-seconds
 * counter, and each clip event whose trigger is reached gets CallEvent with the unit's uid. When
 * the elapsed time fills the clip, the unit either counts down a set number of passes, restarts
 * for a looping wrap mode, or marks itself over. Reset clears the finished flag, the timer and
 * every event, so it must run before a unit is replayed. Events are kept in a list, and
 * AddClipEvent replaces a matching event in place instead of adding a duplicate.
 */
using UnityEngine;
using System.Collections.Generic;
using SLua;

[CustomLuaClass]
[System.Serializable]
public class CAnimationUnit
{
    [SerializeField]
    [HideInInspector]
    private string m_strName;
    [HideInInspector]
    public float m_fClipLength;
    [HideInInspector]
    public float m_fTimePlay;
    public WrapMode wrapMode;
    public bool isCrossMode;
    /// <summary>
    /// Number of passes before the unit reports over; zero or less leaves the choice to wrapMode.
    /// It is copied into m_loopTime, the countdown that OnUpdate decrements.
    /// </summary>
    public int loopTime;
    public string m_uid;
    private bool m_isOver;
    private float m_loopTime;
    [SerializeField]
    [HideInInspector]
    private string CM_DIRECT = "DIRECT";
    [SerializeField]
    [HideInInspector]
    private string CM_CROSSFABE = "CROSSFABE";
    [HideInInspector]
    public string crossMode = "DIRECT";
    /// <summary>
    /// Fade length handed to Animation.CrossFade when isCrossMode is set.
    /// </summary>
    public float m_FadeFactor = 0.3f;
    public List<CClipEvent> m_listClipEvent = new List<CClipEvent>();

    /// <summary>
    /// m_loopTime takes loopTime as it stands here, so SetLoopTime must run again after loopTime
    /// changes, or the countdown stays stale.
    /// </summary>
    public CAnimationUnit(string pStrName, float pClipLength, string pUid)
    {
        m_strName = pStrName;
        m_fClipLength = pClipLength;
        m_uid = pUid;
        m_loopTime = loopTime;
    }
    public string name
    {
        get
        {
            return m_strName;
        }
        set
        {
            m_strName = value;
        }
    }
    public float animationRatio
    {
        get
        {
            return m_fPlayRate;
        }
    }
    public bool IsPlaying
    {
        get
        {
            return !m_isOver;
        }
    }
    public bool IsOver
    {
        get
        {
            return m_isOver;
        }
    }
    /// <summary>
    /// Fraction of the clip played, capped at 1. For example, 0.5 s into a 2 s clip gives 0.25, and
    /// 2.3 s gives 1. A zero length with zero time divides 0 by 0 and gives NaN, which OnUpdate
    /// treats as finished because NaN &lt; 1 is false.
    /// </summary>
    private float m_fPlayRate
    {
        get
        {
            if (m_fTimePlay > m_fClipLength)
            {
                return 1.0f;
            }
            return m_fTimePlay / m_fClipLength;
        }
    }
    public string CrossMode
    {
        get
        {
            // The names idle and idle_horse always report crossfade, whatever isCrossMode holds.
            if (m_strName == "idle" || m_strName == "idle_horse")
            {
                return CM_CROSSFABE;
            }
            return isCrossMode?CM_CROSSFABE:CM_DIRECT;
        }
        set
        {
            // Any string other than the crossfade constant clears isCrossMode.
            isCrossMode = value == CM_CROSSFABE;
        }
    }
    public void SetClipLength(float pClipLength)
    {
        m_fClipLength = pClipLength;
    }
    public void SetLoopTime()
    {
        m_loopTime = loopTime;
    }
    /// <summary>
    /// Returns the first event with that name, or null when none matches.
    /// </summary>
    public CClipEvent GetClipEvent(string strName)
    {
        if (m_listClipEvent == null) return null;
        for (int i = 0; i < m_listClipEvent.Count; i++)
        {
            if (m_listClipEvent[i].m_strName == strName)
            {
                return m_listClipEvent[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 添加FrameEvent
    /// </summary>
    /// <param name="strName">FrameEvent名称:必填</param>
    /// <param name="strEventID">事件ID:必填</param>
    /// <param name="fTriggerRatio">触发时间:必填</param>
    /// <param name="strEfxset">以分号分隔的参数集:可填</param>
    public void AddClipEvent(string strName, string strEventID, float fTriggerRatio,string strEfxset="")
    {
        CClipEvent clipE = new CClipEvent(strName, strEventID, fTriggerRatio);
        bool bReplaced = false;
        if (!string.IsNullOrEmpty(strEfxset))
        {
            // Empty entries are dropped, so "1;;2" becomes ["1","2"].
            string[] strParSet = strEfxset.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
            if (strParSet != null)
            {
                clipE.m_strParamSet = strParSet;
            }
        }
        // An existing event is replaced in place only when its event id matches and both param
        // sets are non-null, equally long and equal element by element. Events without params
        // never match, so they are always appended.
        for (int i = 0; i < m_listClipEvent.Count; i++)
        {
            bool bSameParams = false;
            if (m_listClipEvent[i].m_strParamSet != null && clipE.m_strParamSet != null && m_listClipEvent[i].m_strParamSet.Length == clipE.m_strParamSet.Length)
            {
                bSameParams = true;
                for (int f = 0; f < m_listClipEvent[i].m_strParamSet.Length;f++ )
                {
                    if (m_listClipEvent[i].m_strParamSet[f] != clipE.m_strParamSet[f])
                    {
                        bSameParams = false;
                        break;
                    }
                }
            }
            if (m_listClipEvent[i].m_strEventID == strEventID && bSameParams)
            {
                bReplaced = true;
                m_listClipEvent[i] = clipE;
                break;
            }
        }
        if (!bReplaced)
            m_listClipEvent.Add(clipE);
        m_loopTime = loopTime;
    }
    /// <summary>
    /// 删除FrameEvent
    /// </summary>
    /// <param name="strName"></param>
    public void RemoveClipEvent(string strName)
    {
        if (m_listClipEvent == null) return;
        for (int i = 0; i < m_listClipEvent.Count; i++)
        {
            if (m_listClipEvent[i].m_strName == strName)
            {
                m_listClipEvent.RemoveAt(i);
                // Stepping back makes the item that shifted into index i get checked as well, so
                // every event with that name is removed.
                i--;
            }
        }
    }

    public void ClearClipEvent()
    {
        if (m_listClipEvent != null)
            m_listClipEvent.Clear();
    }

    [DoNotToLua]
    public void OnUpdate()
    {
        // While the clip is unfinished, every event whose trigger value the elapsed seconds have
        // reached gets CallEvent on each such update. Whether it acts more than once depends on
        // CClipEvent.
        if(m_fPlayRate < 1)
        {
            m_fTimePlay += Time.deltaTime;
            for (int i = 0; i < m_listClipEvent.Count; i++)
            {
                if (m_fTimePlay >= m_listClipEvent[i].m_fRateTrigger)
                {
                    m_listClipEvent[i].CallEvent(m_uid);
                }
            }
        }
        else
        {
            // With loopTime 3, each finished pass decrements the countdown and rewinds the timer.
            // After the third pass it reaches 0, the unit is over, and the countdown is reloaded
            // to 3 for the next play.
            if(loopTime > 0)
            {
                m_loopTime--;
                m_fTimePlay = 0;
                if (m_loopTime <= 0)
                {
                    m_isOver = true;
                    m_loopTime = loopTime;
                }
            }
            else if(wrapMode == WrapMode.Loop)
            {
                m_fTimePlay = 0;
                Reset();
            }
            else
            {
                m_isOver = true;
                m_loopTime = loopTime;
            }
        }
    }
    [DoNotToLua]
    public void Reset()
    {
        m_isOver = false;
        m_fTimePlay = 0;
        for (int i = 0; i < m_listClipEvent.Count; i++)
        {
            m_listClipEvent[i].reset();
        }
    }
}
