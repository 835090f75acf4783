/*
 * Finds ground points and navigation paths through a singleton component that is added to the main
 * camera on first use. GetPointInTerrain projects an X/Z position onto the "Map" layer with a
 * vertical linecast. MovePath computes a NavMesh path and copies its corner points into a list.
 * The NavMeshPath and the returned list are shared buffers that are reused on every call, so a
 * caller that keeps a result must copy it before the next call.
 */
using UnityEngine;
using System.Collections.Generic;
using SLua;

[CustomLuaClass]
public class CMovePath : MonoBehaviour
{

    private static CMovePath m_instance;
    static int m_mapMask = -1;

    List<Vector3> sendPath = new List<Vector3>();

    Vector3 temPos;
    Vector3 tmpPos;

    //保存计算出来的路径
    NavMeshPath path = new NavMeshPath();

    public static CMovePath getInstance()
    {
        if (m_instance == null)
        {
            GameObject g = CCameraControl.GetInstance().mainCamera.gameObject;
            m_instance = g.AddComponent<CMovePath>();
            // The mask is set only here, so it stays -1 (all layers) until getInstance has created
            // the instance.
            m_mapMask = 1 << LayerMask.NameToLayer("Map");

        }
        return m_instance;
    }

    [DoNotToLua]
    public static void RemoveInstance()
    {
        m_instance = null;
    }


    [DoNotToLua]
    public bool GetPointInTerrain(float x, float z, out Vector3 point)
    {
        
        // The segment runs from y = -1000 up to y = 1000, so the hit reported is the first Map
        // surface met from below.
        temPos.Set(x, -1000, z);
        tmpPos.Set(x, 1000, z);
        RaycastHit hit;
        bool hited = Physics.Linecast(temPos, tmpPos, out hit, m_mapMask);

        if (hited)
        {
            // The found point is lifted 0.2 above the surface.
            tmpPos.Set(hit.point.x, hit.point.y + 0.2f, hit.point.z);
            point = tmpPos;
            return true;
        }

        // On a miss the point gets height 50 and the method returns false.
        tmpPos.Set(x, 50, z);
        point = tmpPos;
        return false;
    }

    /// <summary>
    /// 计算并缓存起路径数据到path变量
    /// path.corners：中文翻译为拐点
    /// </summary>
    /// <param name="pStartPos"></param>
    /// <param name="pEndPos"></param>
    /// <returns></returns>
    [DoNotToLua]
    private NavMeshPath GetMeshPath(Vector3 pStartPos, Vector3 pEndPos)
    {
        path.ClearCorners();

        //寻路的核心算法，能自动计算出哪些障碍物并绕行
        NavMesh.CalculatePath(pStartPos, pEndPos, m_mapMask, path);
        return path;
    }

    /// <summary>
    /// 对上面的函数进行封闭只输出对应的3D路径点集合
    /// </summary>
    [DoNotToLua]
    public List<Vector3> MovePath(Vector3 pStartPos, Vector3 pEndPos)
    {
        sendPath.Clear();
        GetMeshPath(pStartPos, pEndPos);
        for (int i = 0; i < path.corners.Length; i++)
        {
            sendPath.Add(path.corners[i]);
        }
        // The returned list is the shared sendPath, which the next MovePath call clears.
        return sendPath;
    }

    /// <summary>
    /// 对MovePath的包装,主要用于玩家点击点是否可以走,用于判断点击控制player移动
    /// 使用范围仅限客户端
    /// </summary>
    /// <param name="pStartPos"></param>
    /// <param name="pEndPos"></param>
    /// <returns></returns>
    public bool isCanMovePoint(Vector3 pStartPos, Vector3 pEndPos)
    {
        // This also overwrites the cached path that MovePath reads.
        return NavMesh.CalculatePath(pStartPos, pEndPos, m_mapMask, path);
    }


    public void StartAndStop(bool pEnable)
    {
    }



}
