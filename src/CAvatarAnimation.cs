/*
 * Controls which animation clip a character plays. Build makes one CAnimationUnit per state of the
 * assigned Animation component, and OnAwake indexes them by name and pushes their wrap modes to
 * Unity, so AvatarAnimation, Build and OnAwake must run in that order before any play call. Play
 * starts one clip with an optional completion callback, while PlayQueue stores a sequence that is
 * played one clip after another. Each frame, OnUpdate advances the current unit. When the unit is
 * over, it runs the callback and takes the next queued clip.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using SLua;

[System.Serializable]
[CustomLuaClass]
public class CAvatarAnimation 
{
    [DoNotToLua]
    public bool isDead = false; //是否死亡
    //角色所有动画 
    [DoNotToLua]
    public List<CAnimationUnit> listAnimation = new List<CAnimationUnit>();
    //动作列表
    private Dictionary<string, CAnimationUnit> m_dicAnimation = new Dictionary<string, CAnimationUnit>();
    //队列
    private List<CAnimationUnit> m_playList = new List<CAnimationUnit>();
    public string uid;
    public string hUid;
    //当前播放动画的引用
    protected CAnimationUnit m_curAnimation = null;
    //动作完成的回调
    private EVENT_ELEMENT m_callback = null;
    //外部为角色对象动画动作赋住的引用
    private Animation m_animation = null;
    //是否正在播放
    private bool m_bIsPlaying = false;
    //是否暂停
    private bool m_bIsPause = false;

    [DoNotToLua]
    public Animation AvatarAnimation 
    { 
        get{
            return m_animation;
        }
        set
        {
            m_animation = value;
        }
    }

    [DoNotToLua]
    public bool IsPlaying 
    {
        get 
        {
            return m_bIsPlaying;
        }
    }

    public CAnimationUnit CurrentAnimation
    {
        get
        {
            return m_curAnimation;
        }
    }
    //创建动画动作以及绑定字典	
    [DoNotToLua]
    public void Build(bool isAdd)
    {
        // If no Animation component is assigned, the list stays empty. The dictionary is left
        // alone here, and OnAwake rebuilds it.
        listAnimation.Clear();
        if(m_animation == null)
            return;
        IEnumerator item = m_animation.GetEnumerator();

        // 动画动作字典可用于外部对相对应的动作设置事件触发
        while (item.MoveNext())
        {
            AnimationState unit = (AnimationState)item.Current;
            CAnimationUnit curAnimation = new CAnimationUnit(unit.clip.name, unit.clip.length, uid);
            listAnimation.Add(curAnimation);
            // With isAdd, clips whose names contain skill or attack get a FIGHT_SHOW_EFFECT event
            // at trigger 0 with the parameter "1".
            if (isAdd)
            {
                if (unit.clip.name.Contains("skill") || unit.clip.name.Contains("attack"))
                {
                    curAnimation.AddClipEvent("0", "FIGHT_SHOW_EFFECT", 0, "1");
                }
            }
        }
    }
    [DoNotToLua]
    public void OnAwake()
    {
        m_dicAnimation.Clear();
        int iCount = listAnimation.Count;
        for (int i = 0; i < iCount; ++i)
        {
            m_animation[listAnimation[i].name].wrapMode = listAnimation[i].wrapMode;
            // Dictionary.Add throws on a duplicate clip name; the Clear above lets OnAwake be
            // called again.
            m_dicAnimation.Add(listAnimation[i].name, listAnimation[i]);
        }
    }
    [DoNotToLua]
    public void SetUid()
    {
        int iCount = listAnimation.Count;
        for (int i = 0; i < iCount; ++i)
        {
            listAnimation[i].m_uid = uid;
        }
    }
    /// <summary>
    /// 外部如果需要对动作进行设置用get获取该动作引用再进行赋值操作
    /// </summary>
    /// <param name="strName"></param>
    /// <returns></returns>
    public CAnimationUnit GetAnimationUnit(string strName)
    {
        if (m_dicAnimation.ContainsKey(strName))
        {
            return m_dicAnimation[strName];
        }
        // The list scan finds units that Build has made but OnAwake has not yet indexed.
        int iCount = listAnimation.Count;
        for (int i = 0; i < iCount; ++i)
        {
            if (listAnimation[i].name == strName)
                return listAnimation[i];
        }
        return null;
    }

	public void ClearCallback()
	{
		m_callback = null;
	}

    [DoNotToLua]
    public void PlayQueueParse(string strParse)
    {
        // For example, "run;;idle" becomes ["run","idle"], and unknown names are later dropped by
        // PlayQueue.
        string[] lstAnima = strParse.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        PlayQueue(lstAnima);
    }

    //播放队列,一个播完播另外一个
    [DoNotToLua]
    public void PlayQueue(params string[] lstAnima)
    {
        if (lstAnima == null) return;
        //如果在播放中，清空，放入队列存贮直到现有播放的动作完成
        m_playList.Clear();
        int ilength = lstAnima.Length;
        for (int i = 0; i < ilength; i++)
        {
            CAnimationUnit unit = GetAnimationUnit(lstAnima[i]);
            if (unit != null) 
                m_playList.Add(unit); 
        }
        // The queue starts at once only when nothing is playing or the current clip is over;
        // otherwise UpdateAnimation starts it when the current clip ends.
        if ((!m_bIsPlaying || m_curAnimation.IsOver) && m_playList.Count > 0)
            PlayNext();
    }

    // Takes the first queued clip off the queue and plays it.
    private void PlayNext()
    {
        m_bIsPause = false;
        // The callback set by Play is not cleared here, so it also runs when queued clips finish.
        m_curAnimation = m_playList[0];
        m_playList.RemoveAt(0);
        m_curAnimation.Reset();
        PlayAnimationClip();
    }

    //外部调用播放指定的动作名称
    public void Play(string strName, EVENT_ELEMENT eCall = null, float pSpeed = 1)
    {
        //判断播放的阅读是否再动作字典中
        if (m_dicAnimation.ContainsKey(strName))
        {
            m_bIsPause = false;
            // A still-running unit is reset so that its events can fire again the next time it
            // plays.
            if (m_curAnimation != null && !m_curAnimation.IsOver)
            {
                m_curAnimation.Reset();
            }
            m_curAnimation = m_dicAnimation[strName];
        } else return;

        // Play drops any queued clips.
        m_playList.Clear();

        //防止循环播放
        m_curAnimation.Reset();
        //设置动作完成回调
        m_callback = eCall;
        //播放动作
        PlayAnimationClip(pSpeed);
    }
    [DoNotToLua]
    //继续播放 
    public void ContinueAnimation()
    {
        if (m_curAnimation != null)
        {
            if (!m_curAnimation.IsOver)
            {
                if (m_bIsPause)
                {
                    m_bIsPause = false;
                    // The paused clip goes on from where it was paused, not from the start.
                    m_animation[m_curAnimation.name].time = m_curAnimation.m_fTimePlay;
                    m_animation.Play(m_curAnimation.name);
                }
            }
        }
    }
    [DoNotToLua]
    //暂停播放
    public void PauseAnimation()
    {
        if (m_curAnimation != null)
        {
            if (!m_curAnimation.IsOver)
            {
                m_bIsPause = true;
                // Stopping the Unity clip does not reset the unit, so ContinueAnimation can resume
                // from its stored time.
                m_animation.Stop();
            }
        }
    }

    [DoNotToLua]
    //停止播放
    public void StopAnimation()
    {
        // Unlike SetStop, this also resets the unit's timer and events.
        if (m_curAnimation != null)
            m_curAnimation.Reset();
        m_bIsPlaying = false;
    }
    [DoNotToLua]
    //播放结束回调，用于触发外部引用的回调
    public void SetStop()
    {
        m_bIsPlaying = false;
    }

    //真正控制对象体播放动作
    protected void PlayAnimationClip(float pSpeed = 1)
    {
        // Without an Animation component, nothing starts and the playing flag is left as it was.
        if (m_animation == null) return;

        //开始播放动作，重置当前动作
        if (m_animation[m_curAnimation.name].wrapMode != m_curAnimation.wrapMode)
            m_animation[m_curAnimation.name].wrapMode = m_curAnimation.wrapMode;

        //loop 从开始循环
        if (m_curAnimation.wrapMode != WrapMode.Loop)
        {
            // Non-looping clips rewind to the start, while looping clips keep their current time.
            m_animation[m_curAnimation.name].time = 0;
        }

        // The unit's own timer advances by Time.deltaTime whatever this speed is.
        m_animation[m_curAnimation.name].speed = pSpeed;
        // Reloads the unit's loop countdown so that each play counts its passes from the start.
        m_curAnimation.SetLoopTime();
        m_bIsPlaying = true;
        // The choice reads isCrossMode directly, so the idle rule in the CrossMode getter does not
        // apply here.
        if (m_curAnimation.isCrossMode)
        {
            m_animation.CrossFade(m_curAnimation.name, m_curAnimation.m_FadeFactor);
        }
        else
        {
            m_animation.Play(m_curAnimation.name);
        }
    }

    private void UpdateAnimation()
    {
        //如果当前在播放
        if (m_bIsPlaying)
        {
            if (m_curAnimation.IsOver)
            {
                //播放结束触发回调
                if (null != m_callback)
                    m_callback(uid);
                // Then the next queued clip plays.
                if (m_playList.Count > 0 && m_curAnimation.IsOver)
                    PlayNext();
            }
            else
            {
                if (!m_bIsPause)
                {
                    m_curAnimation.OnUpdate();
                }
            }
        }
    }

    [DoNotToLua]
    public void OnUpdate()
    {
        UpdateAnimation();
    }

    [DoNotToLua]
    public void Reset()
    {
        if (m_dicAnimation == null)
        {
            return;
        }
        m_bIsPlaying = false;
        if (m_curAnimation != null)
        {
            m_curAnimation.Reset();
        }
    }

    [DoNotToLua]
    public void Dispose()
    {
        m_dicAnimation.Clear();
        listAnimation.Clear();
    }
}
