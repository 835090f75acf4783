using UnityEngine;
using SLua;

/// <summary>
/// One effect play order: where CEController.Play puts the effect, on which layer, and whom it
/// calls back when the effect times out.
/// </summary>
[CustomLuaClass]
public class CEOrder
{
    public EVENT_ELEMENT callback;
    public object param;
    public string layer = "Default";
    public Transform parent;
    // Local values, relative to parent.
    public Vector3 pos = Vector3.zero;
    public Vector3 Euler = Vector3.zero;
    public Vector3 scale = Vector3.one;
    public float particlesScale = 1.0f;
    // The pool key CEfxManager keeps the recycled effect under.
    public string key;
}
