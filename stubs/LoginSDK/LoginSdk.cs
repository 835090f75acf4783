// Stand-in for the login SDK (a sign-in service that is not rebuilt); only Init is called.
using UnityEngine;

public static class LoginSdk
{
    public const string InitSuccessMessage = "OnInitSuccess";

    /// <summary>Answers success at once, as a native SDK does in Unity: the active GameObject
    /// named callbackObject gets SendMessage(InitSuccessMessage, "success").</summary>
    public static void Init(string callbackObject)
    {
        GameObject go = GameObject.Find(callbackObject);
        if (go == null) Debug.LogError("LoginSdk: no callback object " + callbackObject);
        else go.SendMessage(InitSuccessMessage, "success");
    }
}
