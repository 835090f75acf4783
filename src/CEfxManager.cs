using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The effect pool. Recycled effects are stopped, hidden and kept by key; effects disabled outside
/// a recycle wait here and are recycled on the next frame.
/// </summary>
public class CEfxManager : MonoBehaviour
{
    private static CEfxManager m_instance;

    private Dictionary<string, List<CEController>> m_pool = new Dictionary<string, List<CEController>>();
    private List<CEController> m_waitRecycle = new List<CEController>();

    /// <summary>
    /// Lives on an object of its own, so effects destroyed after the camera (teardown) still find
    /// a manager.
    /// </summary>
    public static CEfxManager getInstance()
    {
        if (m_instance == null)
        {
            m_instance = new GameObject("CEfxManager").AddComponent<CEfxManager>();
        }
        return m_instance;
    }

    void Update()
    {
        if (m_waitRecycle.Count == 0)
        {
            return;
        }
        // Copied first: Recycle disables effects, which can add to the list again.
        CEController[] waits = m_waitRecycle.ToArray();
        m_waitRecycle.Clear();
        for (int i = 0; i < waits.Length; i++)
        {
            CEController c = waits[i];
            // One played again since it was disabled is left playing.
            if (c && !c.isRecycle && !(c.enabled && c.gameObject.activeInHierarchy))
            {
                Recycle(c);
            }
        }
    }

    public void AddWaitRecycle(CEController c)
    {
        if (!m_waitRecycle.Contains(c))
        {
            m_waitRecycle.Add(c);
        }
    }

    public void DeletePool(CEController c)
    {
        m_waitRecycle.Remove(c);
        foreach (List<CEController> list in m_pool.Values)
        {
            list.Remove(c);
        }
    }

    public void Recycle(CEController c)
    {
        // Marked first, so the disables below do not queue it again.
        c.isRecycle = true;
        c.Stop();
        c.gameObject.SetActive(false);
        string key = c.Key ?? "";
        List<CEController> list;
        if (!m_pool.TryGetValue(key, out list))
        {
            list = new List<CEController>();
            m_pool.Add(key, list);
        }
        if (!list.Contains(c))
        {
            list.Add(c);
        }
    }
}
