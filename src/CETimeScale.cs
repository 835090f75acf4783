using UnityEngine;

public class CETimeScale : CEBase
{
    public AnimationCurve m_scaleCure = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);

    protected override void OnUpdate()
    {
        // Time.timeScale is global and stays at the last value after the effect ends. Because
        // deltaTime is scaled too, a low value also stretches this effect's own duration.
        Time.timeScale = m_scaleCure.Evaluate(DurationRate);
    }

    public override void Stop()
    {
        base.Stop();
    }
}
