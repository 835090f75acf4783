using UnityEngine;

public class CETimeScale : CEBase
{
    public AnimationCurve m_scaleCure = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);

    protected override void OnUpdate()
    {
        // Time.timeScale is global, so it is set back to 1 when the effect ends or is stopped.
        // Because deltaTime is scaled too, a low value also stretches this effect's own duration.
        Time.timeScale = m_scaleCure.Evaluate(DurationRate);
    }

    protected override void OnEffectEnd()
    {
        Time.timeScale = 1.0f;
    }

    public override void Stop()
    {
        base.Stop();
        Time.timeScale = 1.0f;
    }
}
