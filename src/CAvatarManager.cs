using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the avatars by uid and the local player's own; CreateAvatar builds one from its init
/// record once its asset has loaded.
/// </summary>
public class CAvatarManager
{
    private static CAvatarManager m_instance = null;
    private Dictionary<string, CAvatar> m_dicAvatar = new Dictionary<string, CAvatar>();
    private CAvatar m_myself = null;

    public static CAvatarManager getInstance()
    {
        if (m_instance == null)
        {
            m_instance = new CAvatarManager();
        }
        return m_instance;
    }

    public CAvatar GetMyself()
    {
        return m_myself;
    }

    public CAvatar GetAvatar(string uid)
    {
        CAvatar ava = null;
        if (uid != null)
        {
            m_dicAvatar.TryGetValue(uid, out ava);
        }
        return ava;
    }

    /// <summary>
    /// The asset is loaded (cloned) from Resources at "assetPath/assetName", or at assetName alone
    /// when assetPath is empty; the avatar exists from that later frame on.
    /// </summary>
    public void CreateAvatar(CAvatarInitData data)
    {
        string path = string.IsNullOrEmpty(data.assetPath) ? data.assetName : data.assetPath.TrimEnd('/') + "/" + data.assetName;
        CResourceManager.GetInstance().LoadAsyn(path, new EVENT_ELEMENT(OnAvatarLoaded),
                                                CResourceManager.priority.importance, data, true, false);
    }

    private void OnAvatarLoaded(object oInfo)
    {
        CAssetInfo info = (CAssetInfo)oInfo;
        CAvatarInitData data = (CAvatarInitData)info.param;
        GameObject go = info.data as GameObject;
        if (go == null)
        {
            DB.LogError("CAvatarManager: no avatar asset " + info.name + " for " + data.uid);
            return;
        }
        CAvatar ava = go.GetComponent<CAvatar>();
        if (ava == null)
        {
            ava = go.AddComponent<CAvatar>();
        }
        ava.avatarUid = data.uid;
        ava.m_Type = data.avaType;
        if (data.isInitCapsule >= 0)
        {
            ava.InitCapsuleController(data.isInitCapsule);
        }
        Vector3 pos;
        CMovePath.getInstance().GetPointInTerrain(data.posX, data.posZ, out pos);
        ava.m_transform.position = pos;
        m_dicAvatar[data.uid] = ava;
        if (data.isMyself)
        {
            m_myself = ava;
        }
    }

    public void OnUpdate()
    {
        // Avatars destroyed elsewhere are forgotten; CAvatar animates and moves itself.
        List<string> dead = null;
        foreach (KeyValuePair<string, CAvatar> kv in m_dicAvatar)
        {
            if (kv.Value == null)
            {
                if (dead == null) dead = new List<string>();
                dead.Add(kv.Key);
            }
        }
        if (dead != null)
        {
            for (int i = 0; i < dead.Count; i++)
            {
                m_dicAvatar.Remove(dead[i]);
            }
        }
    }

    public void OnLateUpdate()
    {
        // Nothing is left for after the moves; the camera then places the head UIs.
    }
}
