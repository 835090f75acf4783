/*
 * Each frame places this transform m_distance units along world -Z from the target, aims at it,
 * then orbits it about the world X axis by m_rotationX degrees. With the defaults it ends up about
 * 5.66 above and 5.66 behind the target, still facing it.
 */
using UnityEngine;

public class UICamCtrl : MonoBehaviour
{

    public Transform targetTransform;
    public float m_distance = 8f;
    public float m_rotationX = 45f;

    Vector3 rotateAxis = new Vector3(1, 0, 0);
    void Update()
    {
        if (targetTransform == null)
        {
            return;
        }
        transform.position = targetTransform.position;
        transform.position -= Vector3.forward * m_distance;
        transform.LookAt(targetTransform);
        transform.RotateAround(targetTransform.position, rotateAxis, m_rotationX);
    }

}
