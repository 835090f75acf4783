using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads assets by name through Resources.Load in a frame after the request, more important
/// requests first, and calls back with the filled CAssetInfo.
/// </summary>
public class CResourceManager : MonoBehaviour
{
    public enum priority
    {
        importance = 0,
        normal = 1,
    }

    private static CResourceManager m_instance = null;
    // One waiting list per priority; each entry holds the frame it was asked in.
    private List<KeyValuePair<int, CAssetInfo>>[] m_waits = new List<KeyValuePair<int, CAssetInfo>>[]
    {
        new List<KeyValuePair<int, CAssetInfo>>(), new List<KeyValuePair<int, CAssetInfo>>()
    };

    public static CResourceManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new GameObject("CResourceManager").AddComponent<CResourceManager>();
        }
        return m_instance;
    }

    public void LoadAsyn(string name, EVENT_ELEMENT callback, priority p, object param, bool isClone, bool isUnload)
    {
        CAssetInfo info = new CAssetInfo();
        info.name = name;
        info.path = name;
        info.param = param;
        info.isClone = isClone;
        info.isUnload = isUnload;
        info.eventCall = callback;
        info.SetLoadType(-1, name);
        m_waits[(int)p].Add(new KeyValuePair<int, CAssetInfo>(Time.frameCount, info));
    }

    private void Update()
    {
        // Requests of this frame wait for the next one; callbacks may ask again meanwhile.
        List<CAssetInfo> due = new List<CAssetInfo>();
        for (int p = 0; p < m_waits.Length; p++)
        {
            List<KeyValuePair<int, CAssetInfo>> list = m_waits[p];
            while (list.Count > 0 && list[0].Key < Time.frameCount)
            {
                due.Add(list[0].Value);
                list.RemoveAt(0);
            }
        }
        for (int i = 0; i < due.Count; i++)
        {
            Load(due[i]);
        }
    }

    private void Load(CAssetInfo info)
    {
        // The load type is only recorded: Resources finds either kind by its path.
        Object asset = Resources.Load(info.path);
        if (asset == null)
        {
            DB.LogError("CResourceManager: no asset " + info.path);
        }
        else
        {
            info.data = info.isClone ? Object.Instantiate(asset) : asset;
            // A clone keeps the asset's name, so the name finds it again (SoundPlayer removes
            // itself by its object's name).
            if (info.isClone)
            {
                info.data.name = info.name;
            }
        }
        // A missing asset still calls back, with data left null.
        if (info.eventCall != null)
        {
            info.eventCall(info);
        }
    }
}
