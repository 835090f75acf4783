using UnityEngine;

/// <summary>
/// Float and vector helpers.
/// </summary>
public class CMathX
{
    public static float Abs(float pValue)
    {
        return pValue < 0 ? -pValue : pValue;
    }

    public static float Distance(Vector3 pA, Vector3 pB)
    {
        return (pB - pA).magnitude;
    }

    /// <summary>
    /// Unit vector from pA to pB; zero when the two points meet.
    /// </summary>
    public static Vector3 Direction(Vector3 pA, Vector3 pB)
    {
        return (pB - pA).normalized;
    }
}
