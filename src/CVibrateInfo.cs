/*
 * Shake settings and running counters read by CCameraControl. For each axis there is an amplitude,
 * a period in frames, a frame counter and a step in a four-value direction cycle; there are also
 * the remaining seconds and a start delay.
 */
using UnityEngine;
using SLua;

[CustomLuaClass]
public class CVibrateInfo {
    public bool isVibrating;
    public float vibrateTimes;
    public float vibrateX;
    public int vibrateXTimes;
    public int vibrateXLife;
    public float vibrateY;
    public int vibrateYTimes;
    public int vibrateYLife;
    public float vibrateZ;
    public int vibrateZTimes;
    public int vibrateZLife;
    public int directionX;
    public int directionY;
    public int directionZ;
    public float delay;
    /// <summary>
    /// Zeroes every field except delay, which keeps whatever value it had.
    /// </summary>
    public void reset()
    {
        isVibrating = false;
        vibrateTimes = 0;
        vibrateX = 0;
        vibrateXTimes = 0;
        vibrateXLife = 0;
        vibrateY = 0;
        vibrateYTimes = 0;
        vibrateYLife = 0;
        vibrateZ = 0;
        vibrateZTimes = 0;
        vibrateZLife = 0;
        directionX = 0;
        directionY = 0;
        directionZ = 0;
    }
}
