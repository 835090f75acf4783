/*
 * Keeps version values as "key=value" lines in two files of the same name and reads the file
 * afresh on every call, so nothing is cached between calls. Read turns a file into a dictionary,
 * GetValue looks a key up in it with "0" as fallback, and Write rewrites the whole local file from
 * a dictionary. SetLocalValue and UpdateData both read the local file first and change only their
 * own keys, so every other local key is kept.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Version data: "key=value" lines. The source values come from the bundled file in
/// StreamingAssets, the local ones from its copy in persistentDataPath; a key never written
/// reads "0".
/// </summary>
public class GameData
{
    public const string key_bigVersion = "bigVersion";
    public const string key_hotfixVersion = "hotfixVersion";
    private const string FILE_NAME = "version.txt";

    private static GameData m_instance;

    public static GameData getInstance()
    {
        if (m_instance == null)
        {
            m_instance = new GameData();
        }
        return m_instance;
    }

    private string SourcePath
    {
        get { return Path.Combine(Application.streamingAssetsPath, FILE_NAME); }
    }

    private string LocalPath
    {
        get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
    }

    public string GetSourceValue(string key)
    {
        return GetValue(Read(SourcePath), key);
    }

    public string GetLocalValue(string key)
    {
        return GetValue(Read(LocalPath), key);
    }

    public void SetLocalValue(string key, string value)
    {
        Dictionary<string, string> local = Read(LocalPath);
        local[key] = value;
        Write(local);
    }

    /// <summary>
    /// Writes the source values over the local ones.
    /// </summary>
    public void UpdateData()
    {
        Dictionary<string, string> local = Read(LocalPath);
        foreach (KeyValuePair<string, string> kvp in Read(SourcePath))
        {
            // Keys found only in the local file, such as one set by SetLocalValue, stay untouched.
            local[kvp.Key] = kvp.Value;
        }
        Write(local);
    }

    private static string GetValue(Dictionary<string, string> data, string key)
    {
        string value;
        return data.TryGetValue(key, out value) ? value : "0";
    }

    private static Dictionary<string, string> Read(string path)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        if (File.Exists(path))
        {
            foreach (string line in File.ReadAllLines(path))
            {
                int index = line.IndexOf('=');
                // Lines without "=" or starting with it are skipped; " a = 5 " gives key "a" and
                // value "5", "a=b=c" gives value "b=c", and a repeated key keeps its last line.
                if (index > 0)
                {
                    data[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
                }
            }
        }
        return data;
    }

    private void Write(Dictionary<string, string> data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> kvp in data)
        {
            lines.Add(kvp.Key + "=" + kvp.Value);
        }
        File.WriteAllLines(LocalPath, lines.ToArray());
    }
}
