using UnityEngine;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace UnityEngine
{
/// <summary>
/// File and object helpers. Kept in the UnityEngine namespace that all its callers import, so it
/// does not clash with CVoiceManager's alias Util (the voice SDK's).
/// </summary>
public class Util
{
    public static void DeleteDirectory(string path, bool recursive)
    {
        if (Directory.Exists(path))
        {
            Directory.Delete(path, recursive);
        }
    }

    /// <summary>
    /// Counts the file entries of a zip; folder entries are left out.
    /// </summary>
    public static int GetZipFilenum(string zip)
    {
        int num = 0;
        using (ZipFile file = new ZipFile(zip))
        {
            foreach (ZipEntry entry in file)
            {
                if (entry.IsFile)
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Sets the layer on the object and all its children.
    /// </summary>
    public static void ChangeLayer(GameObject go, string layerName)
    {
        go.layer = LayerMask.NameToLayer(layerName);
        Transform trans = go.transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            ChangeLayer(trans.GetChild(i).gameObject, layerName);
        }
    }
}
}
