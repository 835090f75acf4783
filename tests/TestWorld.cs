using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine: no objects, no game singletons, a fresh persistent
/// folder, and the camera scene that the game's managers hang on.
/// </summary>
public static class TestWorld
{
    public static CCameraControl Reset(bool cameraScene = true)
    {
        PlayerLoop.Reset();
        foreach (Type type in typeof(CMainProgram).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType == type && !field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, null);
                }
            }
        }
        Application.persistentDataPath = TempDir();
        return cameraScene ? Program.BuildCameraScene() : null;
    }

    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static void Frames(int count, float deltaTime = 0.02f)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame(deltaTime);
        }
    }
}
