/*
 * Orbit camera for a test scene. Each LateUpdate first reads the mouse: a left-button drag turns
 * the yaw, and the scroll wheel changes the distance within limits. Then it places this transform
 * at a rotated offset from roleTF and faces it along that rotation. OnGUI prints the current
 * angles and distances.
 */
using UnityEngine;

public class SceneCameraTest : MonoBehaviour
{
    public Transform roleTF;
    public float distanceZ = 10.0f;
    public float distanceX = 0;
    public float distanceY = 0;
    public float minDistance = 5.0f;
    public float maxDistance = 50.0f;
    public float angleX = 45f;
    public float angleY = 0;
    public float angleZ = 0;
    public float minAngle = 6f;
    public float maxAngle = 85f;
    public float angleSpeed = 5f;
    public float scrollSpeed = 1.0f;
    private Transform mCameraTF;

	void Start ()
    {
        if (roleTF == null)
        {
            Debug.LogError("No target role transform.");
            return;
        }
        mCameraTF = this.transform;
	}
    


	void LateUpdate () 
    {
        Mouse();
        UpdateCamera();
	}
    void OnGUI()
    {
		GUI.Label(new Rect(10, 0, 500, 20), string.Format("angle : x:{0}, y:{1}, z:{2} speed:{3}, min:{4}, max:{5}"
			, angleX, angleY, angleZ, angleSpeed, minAngle, maxAngle));
        GUI.Label(new Rect(10, 25, 500, 20), string.Format("distance : x:{0}, y:{1}, z:{2}, min:{3}, max:{4}, scrollSpeed:{5}"
            , distanceX, distanceY, distanceZ, minDistance, maxDistance, scrollSpeed));
    }

    void Mouse()
    {
        //left
        if (Input.GetMouseButton(0))
        {
            angleY -= Input.GetAxis("Mouse X") * angleSpeed;
        }

        //mouse wheel
        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // Lerp from 0 scales the wheel step by frame time; a wheel value of 0.1, speed 1 and
            // deltaTime 0.016 change the distance by 0.0016.
            distanceZ -= Mathf.Lerp(0, Input.GetAxis("Mouse ScrollWheel") * scrollSpeed, Time.deltaTime);

            // The clamp applies only while the wheel moves, so starting values outside the limits
            // stay until the first scroll.
            distanceZ = Mathf.Clamp(distanceZ, minDistance, maxDistance);
        }
    }


    void UpdateCamera()
    {
        // The offset sits behind the target along local -Z; angleX 45, angleY 0 and distanceZ 10
        // put the camera about 7.07 above and 7.07 behind roleTF.
        Quaternion rotation = Quaternion.Euler(angleX, angleY, angleZ);
        Vector3 offset = new Vector3(distanceX, distanceY, -distanceZ);
        mCameraTF.position = rotation * offset + roleTF.position;
        mCameraTF.rotation = rotation;
    }
    /// <summary>
    /// Wraps a value beyond ±360 once, then clamps it; for example 370 with limits 6..85 becomes
    /// 10.
    /// </summary>
    float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
        { angle += 360; }

        if (angle > 360)
        { angle -= 360; }

        return Mathf.Clamp(angle, min, max);
    }
}
