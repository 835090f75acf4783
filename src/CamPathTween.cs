/*
 * Moves the main camera along a list of points, each with a position, pitch and yaw, a travel time
 * and a stay time. SetPath parses the text path, turns camera following off and enables the
 * component. Update then interpolates toward each point, holds there and moves on, adding motion
 * blur for short hops. After the last point, clearData resets the state, optionally hands the
 * camera back to following, and calls a named Lua function.
 */
using UnityEngine;
using SLua;

[CustomLuaClass]
public class CamPathTween : MonoBehaviour 
{
    public bool EndResetMainCam = true;
    public string EndEvent = string.Empty;
    [DoNotToLua]
    public bool IsTrigger;
    /// <summary>
    /// 格式化字符串，以|为分隔符
    /// </summary>
    [DoNotToLua]
    public bool isUseFormatStr;
    [DoNotToLua]
    public string formatStr;
    [DoNotToLua]
    public string[] pathStr;

    private float curTweenTime;
    private float curStayTime;

    private int curPathIndex = 0;
    private PointPath curNode = null;

    private float useTweenTime = 0;
    private float useStayTime = 0;

    private bool isTween = false;
    private Vector3 lastCameraPos;
    private Vector3 lastCameraEuler;
    private float rate;
    private PointPath[] curPath;
    private GameObject mainCamera;

    void Start()
    {
        mainCamera = CCameraControl.GetInstance().mainCamera.gameObject;
        // Stays disabled until SetPath, so Update only runs while a path is active.
        enabled = false;
    }
	void Update () 
    {
        CountTween();
        if (IsTrigger)
        {
            IsTrigger = false;
            SetPath(null);
        }
	}

    public void SetPath(string pPathStr)
    {
        // A non-empty formatStr wins over the argument, and the argument is used only when
        // formatStr is empty. With no argument and isUseFormatStr off, the pathStr array is joined
        // back into formatStr instead.
        if (isUseFormatStr || pPathStr != null)
        {
            if (formatStr != null && formatStr != string.Empty)
            {
                ParseFormatToPath();
            }
            else if (pPathStr != null)
            {
                formatStr = pPathStr;
                ParseFormatToPath();
            }
        }
        else if (pathStr != null)
        {
            ParsePathToFormat();
        }

        // A new path replaces one still running and starts from its first point.
        if (pathStr == null) { return; }
        parseStrPath(pathStr);
        curPathIndex = 0;

        CCameraControl.GetInstance().IsFollow = false;
        enabled = true;
        GetNextNode();
    }
    private void GetNextNode()
    {
        // After the last point the path clears itself, which restores following when
        // EndResetMainCam is set. Null slots left by empty entries are skipped.
        while (curPathIndex < curPath.Length && curPath[curPathIndex] == null) curPathIndex++;
        if (curPathIndex >= curPath.Length)
        {
            isTween = false;
            clearData();
        }
        else
        {
            curNode = curPath[curPathIndex];
            curTweenTime = curNode.tweenTime;
            curStayTime = curNode.stayTime;

            // Each leg starts from wherever the camera is now, not from the previous point.
            lastCameraPos = mainCamera.transform.position;
            lastCameraEuler = mainCamera.transform.localEulerAngles;

            useTweenTime = 0;
            useStayTime = 0;

            curPathIndex++;

            // Legs lasting more than 0 and at most 0.5 seconds turn motion blur on; it is turned
            // off again when the stay ends.
            if (curTweenTime <= 0.5 && curTweenTime != 0)
            {
                UseMotionBlur(true);
            }
            isTween = true;
            mainCamera.GetComponent<Camera>().farClipPlane = 300;
        }
    }
    private void clearData()
    {
        curPath = null;
        curNode = null;
        curTweenTime = 0;
        curStayTime = 0;
        useTweenTime = 0;
        useStayTime = 0;
        curPathIndex = 0;
        formatStr = string.Empty;
        isTween = false;
        if (EndResetMainCam)
        {
            CCameraControl.GetInstance().IsFollow = true;
            mainCamera.GetComponent<Camera>().farClipPlane = 300;
        }
        if (EndEvent != string.Empty)
        {
            CLuaManager.getInstance().CallLuaFunc(EndEvent, null);
        }
        enabled = false;
    }
    private void CountTween()
    {
        if (!isTween) { return; }
        // rate can pass 1 on the last frame; the next frame's snap puts the camera exactly on the
        // point.
        if (curTweenTime > useTweenTime)
        {
            useTweenTime += Time.deltaTime;
            rate = useTweenTime / curTweenTime;

            mainCamera.transform.position = Vector3.Lerp(lastCameraPos, curNode.pos, rate);
            mainCamera.transform.localEulerAngles = LerpEuler(lastCameraEuler, curNode.euler, rate);
        }
        else
        {
            // A tween time of 0 goes straight to this snap on the first frame.
            if (mainCamera.transform.position != curNode.pos) mainCamera.transform.position = curNode.pos;
            if (mainCamera.transform.eulerAngles != curNode.euler) mainCamera.transform.localEulerAngles = curNode.euler;

            // Stay time is counted the same way, so each point costs at least one frame even with
            // a zero stay.
            if (curStayTime > useStayTime)
            {
                useStayTime += Time.deltaTime;
            }
            else
            {
                UseMotionBlur(false);
                GetNextNode();
            }
        }
    }
    private Vector3 LerpEuler(Vector3 zFrom, Vector3 zTo, float zRate)
    {
        float fromX;
        float fromY;
        float fromZ;
        // Angles above 180 are turned into negatives, so 350 becomes -10, and the difference is
        // taken the short way round: from 10 to 350 turns -20 degrees.
        if (zFrom.x > 180)
            fromX = zFrom.x - 360;
        else
            fromX = zFrom.x;
        if (zFrom.y > 180)
            fromY = zFrom.y - 360;
        else
            fromY = zFrom.y;
        if (zFrom.z > 180)
            fromZ = zFrom.z - 360;
        else
            fromZ = zFrom.z;
        // Only x and y are interpolated, starting from the raw angle plus the short-way
        // difference. From 350 to 10 this gives 350 + 20 * rate, ending at 370, which is the same
        // as 10. The z angle keeps the start's roll, converted into the range -180 to 180.
        float x = zFrom.x + Mathf.DeltaAngle(fromX, zTo.x) * zRate;
        float y = zFrom.y + Mathf.DeltaAngle(fromY, zTo.y) * zRate;
        return new Vector3(x, y, fromZ);
    }
    private void parseStrPath(string[] pPathStr)
    {
        int count = pPathStr.Length;
        curPath = new PointPath[count];
        string entry;
        string[] values;
        System.IFormatProvider invariant = System.Globalization.CultureInfo.InvariantCulture;
        for (int i = 0; i < count; i++)
        {
            entry = pPathStr[i];
            // Null or empty entries leave a null slot, which GetNextNode skips. Every other entry
            // needs seven comma-separated numbers in the order x, y, z, pitch, yaw, tween time,
            // stay time; otherwise parsing throws.
            if (entry != null && entry != string.Empty)
            {
                values = entry.Split(',');
                curPath[i] = new PointPath(float.Parse(values[0], invariant), float.Parse(values[1], invariant), float.Parse(values[2], invariant), float.Parse(values[3], invariant), float.Parse(values[4], invariant),float.Parse(values[5], invariant),float.Parse(values[6], invariant));
            }
        }
    }
    private void ParseFormatToPath()
    {
        // Empty pieces are dropped, so "a||b|" yields two entries.
        pathStr = formatStr.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
    }
    private void ParsePathToFormat()
    {
        formatStr = string.Empty;
        // Joins with '|' and adds no trailing separator: {"a","b"} becomes "a|b".
        for (int i = 0; i < pathStr.Length; i++)
        {
            if (i < pathStr.Length - 1)
            {
                formatStr += pathStr[i] + "|";
            }
            else
            {
                formatStr += pathStr[i];
            }
        }
    }
    private void UseMotionBlur(bool pBool)
    {
        if (pBool)
        {
            // The blur component is created once with its shader and amount; after that it is only
            // enabled and disabled.
            if (gameObject.GetComponent<MotionBlur>() == null)
            {
                MotionBlur mb = gameObject.AddComponent<MotionBlur>();
                mb.shader = Shader.Find("Screen/MotionBlur");
                mb.blurAmount = 0.8f;
            }
            else
            {
                gameObject.GetComponent<MotionBlur>().enabled = true;
            }
        }
        else
        {
            if (gameObject.GetComponent<MotionBlur>() == null) return;
            gameObject.GetComponent<MotionBlur>().enabled = false;
        }
    }
    /// <summary>
    /// Stops a path early; clearData still restores following if EndResetMainCam is set and still
    /// fires EndEvent.
    /// </summary>
    public void EndTween()
    {
        UseMotionBlur(false);
        clearData();
    }
    public void ResetMainCam()
    {
        CCameraControl.GetInstance().IsFollow = true;
        mainCamera.GetComponent<Camera>().farClipPlane = 300;
    }
}
/// <summary>
/// 与CameraPath对应的数据结构
/// </summary>
internal class PointPath
{
    public Vector3 pos;
    public Vector3 euler;
    public float eulerX;
    public float eulerY;
    public float tweenTime;
    public float stayTime;
    /// <summary>
    /// The stored euler's z is always 0.
    /// </summary>
    public PointPath(float zX, float zY, float zZ, float zEulerX, float zEulerY, float zTweenTime, float zStayTime)
    {
        pos.Set(zX, zY, zZ);
        euler.Set(zEulerX, zEulerY, 0);
        eulerX = zEulerX;
        eulerY = zEulerY;
        tweenTime = zTweenTime;
        stayTime = zStayTime;
    }
}
