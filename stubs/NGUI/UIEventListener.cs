// Stand-in for the NGUI UI library's UIEventListener; only onPress is used.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void BoolDelegate(GameObject go, bool state);

    public BoolDelegate onPress;

    // The press message (true on press, false on release) goes on to onPress with this object.
    void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }
}
