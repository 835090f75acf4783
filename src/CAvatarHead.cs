using UnityEngine;

/// <summary>
/// The component on one head UI: the uid of the avatar it floats over.
/// </summary>
public class CAvatarHead : MonoBehaviour
{
    public string uid;
}
