using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part. It builds the start scene, then runs frames at
/// Application.targetFrameRate until the game quits. Escape on the console is the device's back
/// key (where the input is not a console, a line holding the Escape character or "esc").
/// </summary>
public static class Program
{
    private static volatile bool s_backPressed;

    /// <summary>
    /// The start scene: the objects CCameraControl.Awake finds by name, then CMainProgram.
    /// </summary>
    public static GameObject BuildScene()
    {
        BuildCameraScene();
        GameObject main = new GameObject("MainProgram");
        main.AddComponent<CMainProgram>();
        return main;
    }

    public static CCameraControl BuildCameraScene()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        new GameObject("UICamera").AddComponent<Camera>();
        new GameObject("Directional light").AddComponent<Light>();
        GameObject uiRoot = new GameObject("UI Root");
        foreach (string name in new[] { "Container_Game", "Container_Main", "Container_Alert", "Container_Float", "Container_Mask" })
        {
            new GameObject(name).transform.parent = uiRoot.transform;
        }
        return cam.AddComponent<CCameraControl>();
    }

    public static void Main()
    {
        new Thread(ReadBackKey) { IsBackground = true }.Start();
        Console.WriteLine("Platform " + GlobalPath.platform_macro + ": " + (GlobalPath.IsInternalNotSDK ? "the game's own checks" : "the login SDK"));
        BuildScene();
        bool keyDown = false;
        PlayerLoop.Run(() =>
        {
            // A press is held for one frame, then released, so the game sees GetKeyUp.
            if (keyDown || s_backPressed)
            {
                Input.SetKey(KeyCode.Escape, !keyDown);
                keyDown = !keyDown;
                s_backPressed = false;
            }
            if (Time.frameCount > 0 && Time.frameCount % 60 == 0)
            {
                Console.WriteLine("frame " + Time.frameCount);
            }
        });
    }

    private static void ReadBackKey()
    {
        if (!Console.IsInputRedirected)
        {
            while (true)
            {
                if (Console.ReadKey(true).Key == ConsoleKey.Escape)
                {
                    s_backPressed = true;
                }
            }
        }
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Contains("\u001b") || line.Trim() == "esc")
            {
                s_backPressed = true;
            }
        }
    }
}
