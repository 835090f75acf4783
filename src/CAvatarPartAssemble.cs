using UnityEngine;

/// <summary>
/// Assembles parts onto an avatar; keeps the avatar it works on.
/// </summary>
public class CAvatarPartAssemble : MonoBehaviour
{
    private GameObject m_avatar;

    public void SetAvatar(GameObject go)
    {
        m_avatar = go;
    }
}
