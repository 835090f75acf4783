using UnityEngine;
using System.Collections.Generic;
using SLua;

/// <summary>
/// The head UIs over avatars by uid, each cloned from the GameObject given to AddHeadUIClone;
/// OnLateUpdate, called after the camera moves, puts each on its avatar's headTransform.
/// </summary>
[CustomLuaClass]
public class CAvatarHeadUIManager : MonoBehaviour
{
    private static CAvatarHeadUIManager m_instance = null;
    private GameObject m_goClone;
    private Dictionary<string, CAvatarHead> m_dicHead = new Dictionary<string, CAvatarHead>();

    public static CAvatarHeadUIManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new GameObject("CAvatarHeadUIManager").AddComponent<CAvatarHeadUIManager>();
        }
        return m_instance;
    }

    public void AddHeadUIClone(GameObject go)
    {
        m_goClone = go;
    }

    /// <summary>
    /// A uid that already has a head UI keeps it; without a clone source nothing is added.
    /// </summary>
    public void AddHeadUI(string uid)
    {
        if (m_dicHead.ContainsKey(uid))
        {
            return;
        }
        if (m_goClone == null)
        {
            DB.LogError("CAvatarHeadUIManager: no head UI to clone for " + uid);
            return;
        }
        GameObject go = (GameObject)Instantiate(m_goClone);
        go.transform.parent = transform;
        go.SetActive(true);
        CAvatarHead head = go.GetComponent<CAvatarHead>();
        if (head == null)
        {
            head = go.AddComponent<CAvatarHead>();
        }
        head.uid = uid;
        m_dicHead.Add(uid, head);
    }

    public bool CheckUI(string uid)
    {
        return m_dicHead.ContainsKey(uid);
    }

    public CAvatarHead GetUIComp(string uid)
    {
        CAvatarHead head;
        m_dicHead.TryGetValue(uid, out head);
        return head;
    }

    public void ClearAll()
    {
        foreach (CAvatarHead head in m_dicHead.Values)
        {
            Destroy(head.gameObject);
        }
        m_dicHead.Clear();
    }

    [DoNotToLua]
    public void OnLateUpdate()
    {
        // An avatar still loading (or gone) leaves its head UI where it is.
        foreach (CAvatarHead head in m_dicHead.Values)
        {
            CAvatar ava = CAvatarManager.getInstance().GetAvatar(head.uid);
            if (head != null && ava != null && ava.headTransform != null)
            {
                head.transform.position = ava.headTransform.position;
            }
        }
    }
}
