/*
 * Base component for timed effects, driven by Unity's per-frame Update. A delay phase counts up to
 * m_delay and then fires OnEffectPlay once. After that, while playing, elapsed time advances until
 * it passes m_durationTimeTotal. Subclasses override the OnEffectPlay, OnUpdate, OnEffectEnd and
 * OnInit hooks and read DurationRate to interpolate. In Once mode the end hook runs and playback
 * stops; in Loop mode Play resets the counters, so the delay and start hook run again.
 */
using UnityEngine;

public class CEBase : MonoBehaviour
{
    public enum ModeType
    {
        Once,
        Loop,
    }

    public ModeType m_modeType;
    public float m_durationTimeTotal = 2.0f;
    public float m_delay = 0.0f;  //特效延时

    protected float m_delayTimeCur = 0.0f;
    protected float m_durationTimeCur = 0.0f;
    protected bool m_isPlay = false;
    protected bool m_isStart = false;

    protected GameObject m_go;

    public bool IsPlay
    {
        set { m_isPlay = value; }
        get { return m_isPlay; }
    }

    public float DurationRate
    {
        // Fraction of the duration elapsed, clamped to 0..1; for example 0.5 s of a 2 s total
        // gives 0.25, and 3 s clamps to 1.
        get { return Mathf.Clamp01(m_durationTimeCur / m_durationTimeTotal); }
    }

    public virtual void Play()
    {
        m_isPlay = true;
        m_isStart = false;
        m_delayTimeCur = 0.0f;
        m_durationTimeCur = 0.0f;
    }

    public virtual void Stop()
    {
        m_isPlay = false;
    }

    protected virtual void OnEffectPlay()
    {
    }

    protected virtual void OnEffectEnd()
    {
    }

    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnInit()
    {
    }

    public void Init()
    {
        OnInit();
    }

    void Update()
    {
        // The delay phase does not check m_isPlay, so the start hook fires after the delay
        // whenever m_isStart is still false.
        if (!m_isStart)
        {
            m_delayTimeCur += Time.deltaTime;
            // The comparison is strict, so with the default delay of 0 the start hook fires on the
            // first frame that has any elapsed time.
            if (m_delayTimeCur > m_delay)
            {
                OnEffectPlay();
                m_isStart = true;
            }
        }
        else
        {
            if (m_isPlay)
            {
                m_durationTimeCur += Time.deltaTime;

                // OnUpdate is not called on the frame that passes the total, so the last
                // interpolated value subclasses write is from a rate just below 1.
                if (m_durationTimeCur > m_durationTimeTotal)
                {
                    if (m_modeType == ModeType.Once)
                    {
                        m_isPlay = false;
                        OnEffectEnd();
                    }
                    else if (m_modeType == ModeType.Loop)
                    {
                        // Looping restarts through Play, which clears m_isStart, so each cycle
                        // waits out the delay and calls OnEffectPlay again.
                        Play();
                    }
                }
                else
                {
                    OnUpdate();
                }
            }
        }

    }
    public string Layer
    {
        set
        {
            // m_go is filled lazily from this component's GameObject if still null.
            if (m_go == null)
            {
                m_go = gameObject;
            }
            // The layer change is skipped when the object is already on the named layer.
            if (m_go.layer != LayerMask.NameToLayer(value))
            {
                Util.ChangeLayer(m_go, value);
            }
        }
    }
}
