/*
 * Plays the named sound through CSoundsManager when the effect starts, and stops it when a Once
 * effect ends.
 */
using UnityEngine;

public class CESoundPlayer : CEBase 
{
    public string m_name = string.Empty;

    protected override void OnEffectPlay()
    {
        if(!string.IsNullOrEmpty(m_name))
        {
            CSoundsManager.getInstance().playSound(m_name);
        }
    }

    protected override void OnEffectEnd()
    {
        if (!string.IsNullOrEmpty(m_name))
        {
            CSoundsManager.getInstance().stopSound(m_name);
        }
    }

    public override void Stop()
    {
        // Marking the start as done makes Update skip the delay phase, so a sound still waiting on
        // its delay never plays; stopSound is not called here.
        m_isStart = true;
        m_isPlay = false;
    }
}
