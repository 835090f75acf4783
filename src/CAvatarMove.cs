using UnityEngine;

/// <summary>
/// The avatar's movement state; the transform moved is the avatar's own, or the horse's while
/// mounted.
/// </summary>
[System.Serializable]
public class CAvatarMove
{
    public GameObject avatar;
    public string uid;
    public string hUid;
    public CAvatarAnimation animationMotion;
    public CharacterController characterController;
    public Transform moveTransform;
    public bool IsMoveStop = false;
    public bool InHorse = false;
    public bool isGlide = false;

    public void onAwake()
    {
        moveTransform = avatar.transform;
    }

    public void onUpdate()
    {
        // No movement is driven from here yet; gliding moves moveTransform itself.
    }
}
