/*
 * Moves an avatar's transform from where it stands to a target point over time, either along a
 * gravity arc or along a straight line, then snaps it onto the target and fires a callback. Glide
 * stores the avatar, target, speeds and callback, turns the avatar to face the target horizontally
 * and enables the component. Update then drives Curve or Line each frame. Each of these works out
 * its duration and velocities on its first frame. OnComplete clears the avatar's glide flag and
 * the init flags, disables the component and calls the callback.
 */
using UnityEngine;
using SLua;

[CustomLuaClass]
public class CJumpGlide : MonoBehaviour
{
    private float m_shotSpeed = 10;
    private Vector3 m_startPos;
    private Vector3 m_endPos;
    private bool m_isStart;
    Vector3 m_tempPos = Vector3.zero;
    float m_gSpeed = -10;
    bool m_isCurve = true;
    private float m_lineSpeed = 20;

    private float m_speedX;
    private float m_speedY;
    private float m_speedZ;
    private float m_allTime = 1.0f;
    private float m_startY;
    bool m_isInitCure;
    bool m_isInitLine;
    Vector3 m_vDirectionMove;
    float m_time;
    CAvatar m_cavatar;
    Transform m_transform;
    EVENT_ELEMENT m_callBack;
    void initCure()
    {
        m_time = 0;
        // The duration is the straight-line distance over the shot speed. Example: 20 units at
        // speed 10 gives 2 seconds.
        m_allTime = CMathX.Distance(m_startPos, m_endPos) / m_shotSpeed;
        m_startY = m_startPos.y;
        m_speedX = (m_endPos.x - m_startPos.x) / m_allTime;
        // The launch speed is chosen so that y = startY + vy*t + 0.5*g*t² lands on the end height
        // at t = allTime. Example: equal heights, g = -10 and T = 1 give vy = 5, so the path peaks
        // 1.25 above the start at t = 0.5.
        m_speedY = (m_endPos.y - m_startPos.y) / m_allTime - 0.5f * m_gSpeed * m_allTime;
        m_speedZ = (m_endPos.z - m_startPos.z) / m_allTime;
    }

    void initLine()
    {
        m_time = 0;
        m_allTime = CMathX.Distance(m_startPos, m_endPos) / m_lineSpeed;
        m_vDirectionMove = CMathX.Direction(m_startPos, m_endPos);
    }

    void Update()
    {
        if (m_isStart == false)
        {
            return;
        }
        if (m_isCurve == true)
        {
            Curve();
        }
        else
        {
            Line();
        }
    }

    public void reset()
    {
        m_isStart = false;
        enabled = false;
    }

    void Curve()
    {
        if (m_isInitCure == false)
        {
            initCure();
            m_isInitCure = true;
        }

        m_time += Time.deltaTime;
        // X and Z are stepped frame by frame at constant speed. Y is computed in closed form from
        // the total elapsed time, so the vertical curve does not build up per-frame error.
        m_startPos.x += m_speedX * Time.deltaTime;
        m_startPos.z += m_speedZ * Time.deltaTime;
        m_startPos.y = m_startY + m_speedY * m_time + 0.5f * m_gSpeed * m_time * m_time;

        m_transform.position = m_startPos;
        // The last frame can pass the end time; OnComplete places the transform exactly on
        // m_endPos.
        if (m_time >= m_allTime)
        {
            OnComplete();
        }
    }

    void Line()
    {
        if (m_isInitLine == false)
        {
            initLine();
            m_isInitLine = true;
        }
        m_time += Time.deltaTime;
        // In the line mode m_startPos holds this frame's displacement, not a position.
        m_startPos = m_vDirectionMove * Time.deltaTime * m_lineSpeed;
        m_transform.position += m_startPos;
        if (m_time >= m_allTime)
        {
            OnComplete();
        }
    }

    void OnComplete()
    {
        m_cavatar.moveMotion.isGlide = false;
        m_transform.position = m_endPos;
        // The init flags are cleared so that the next Glide recomputes duration and velocities
        // from its new start and target.
        m_isInitLine = false;
        m_isInitCure = false;
        reset();
        if (m_callBack != null)
        {
            m_callBack(null);
        }
    }

    /// <summary>
    /// pType 1 selects the arc. pGSpeed is the vertical acceleration; a negative value pulls
    /// downward.
    /// </summary>
    public void Glide(CAvatar pCava, Vector3 pEndPos, float pGSpeed, float pShotSpeed, float pLineSpeed, int pType, EVENT_ELEMENT pCallBack)
    {
        m_cavatar = pCava;
        m_cavatar.moveMotion.isGlide = true;
        m_transform = pCava.moveMotion.moveTransform;
        m_startPos = m_transform.position;
        // The look target keeps the start height, so the avatar turns only around the vertical
        // axis.
        m_tempPos.Set(pEndPos.x, m_startPos.y, pEndPos.z);
        m_transform.LookAt(m_tempPos);
        m_endPos = pEndPos;
        m_gSpeed = pGSpeed;
        m_shotSpeed = pShotSpeed;
        m_lineSpeed = pLineSpeed;
        m_callBack = pCallBack;
        enabled = true;
        m_isStart = true;
        if (pType == 1)
        {
            m_isCurve = true;
        }
        else
        {
            // Any type other than 1 flies the straight line.
            m_isCurve = false;
        }
    }

}
