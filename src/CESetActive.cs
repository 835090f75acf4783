/*
 * Activates a list of GameObjects one by one as their deltaTime offsets pass after the effect
 * starts, within a lifeTime window. OnEffectPlay makes sure this object is active and flags a
 * restart. The next OnUpdate deactivates all entries, resets the clock and marks the effect
 * playing. When lifeTime elapses the sequence ends, optionally deactivating this object, and Stop,
 * Start and OnDisable all deactivate the entries.
 */
using UnityEngine;

[System.Serializable]
public class CEActiveGO
{
	public GameObject go;
	public float deltaTime;
}
public class CESetActive : CEBase
{
    public CEActiveGO[] agoSet;
    public float lifeTime = 10;
    public bool IsDisableWhileDone = false;
    /// <summary>
    /// Set by the start hook and consumed by the next OnUpdate, where the reset happens.
    /// </summary>
    protected bool isReStart = false;
    float m_lifeTimeCur = 0;
    
    /// <summary>
    /// This override only deactivates the entries and leaves the base playing flag unchanged.
    /// </summary>
    public override void Stop()
    {
        if (agoSet != null)
        {
            for (int count = agoSet.Length, i = 0; i < count; i++)
            {
                if (agoSet[i].go != null && agoSet[i].go.activeSelf)
                {
                    agoSet[i].go.SetActive(false);
                }
            }
        }
    }

    protected override void OnEffectPlay()
    {
        if (gameObject.activeSelf == false)
            gameObject.SetActive(true);
        isReStart = true;
    }
    public Vector3 getPosition()
    {
        return gameObject.transform.position;
    }
    void Start()
    {
        Stop();

    }

    void OnDisable()
    {
        Stop();
    }
    /// <summary>
    /// OnUpdate only runs while the base duration has not passed, so m_durationTimeTotal also
    /// bounds the sequence.
    /// </summary>
    protected override void OnUpdate()
    {
        if (isReStart)
        {
            Stop();
            m_lifeTimeCur = 0;
            IsPlay = true;
            isReStart = false;
        }

        if (IsPlay)
        {
            if (m_lifeTimeCur < lifeTime)
            {
                if (agoSet != null)
                {
                    for (int count = agoSet.Length, i = 0; i < count; i++)
                    {
                        // An entry turns on at the first update where the clock strictly exceeds
                        // its deltaTime. The clock advances after the checks, so an entry at 0
                        // turns on at the second update.
                        if (m_lifeTimeCur > agoSet[i].deltaTime && agoSet[i].go != null && (!agoSet[i].go.activeSelf))
                        {
                            agoSet[i].go.SetActive(true);
                        }
                    }
                }
                m_lifeTimeCur += Time.deltaTime;
            }
            else
            {
                if (IsDisableWhileDone && gameObject.activeSelf)
                {
                    gameObject.SetActive(false);
                }
                IsPlay = false;
            }
        }
    }
}
