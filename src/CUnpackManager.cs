/*
 * Extracts zip archives to disk one at a time through a singleton component on the main camera.
 * UnpackZip queues a request while another extraction runs; otherwise it makes the request current
 * in m_data, which all later steps read. BeginUnpack can show a loading bar and enable the
 * component, so that Update feeds m_rate into it. It then runs CoroutineLoadFile, which reads the
 * whole archive into memory and starts CoroutineUnpackFiles, each wrapped in CoroutineUnpackGuard.
 * Extraction writes one file per frame and skips entries that resolve outside the target folder.
 * UnpackFinish then runs the callback, closes the bar, deletes the zip if asked and starts the
 * next queued request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using SLua;
using LuaInterface;

[CustomLuaClass]
public class CUnpackManager : MonoBehaviour
{

    [DoNotToLua]
    public static CUnpackManager m_instance;

    [DoNotToLua]
    public struct Data
    {
        public string filePath;
        public string unpackRoot;
        public EVENT_ELEMENT finishFunc;
        public bool showProgress;
        public bool deleteZip;
        public bool overwrite;

    }

    void Update()
    {
        // Update runs only while the component is enabled, which BeginUnpack does only when
        // showProgress is set.
        if (m_unpacking)
        {
            CLoadSlider.Instance().UpdateProgress(m_rate);
        }
    }

    List<Data> m_waitingList;

    Data       m_data;

    bool       m_unpacking    = false;
    int        m_totalFile    = 0;
    int        m_nowFile      = 0;
    float      m_rate         = 0;

    public static CUnpackManager GetInstance()
    {
        if (m_instance == null)
        {
            GameObject gohost = CCameraControl.GetInstance().mainCamera.gameObject;
            m_instance = gohost.AddComponent<CUnpackManager>();
           
            // The component starts disabled so that Update does nothing until a progress bar is
            // shown.
            m_instance.enabled = false;
            m_instance.m_waitingList    = new List<Data>();
        }

        return m_instance;
    }


    [DoNotToLua]
    public static void RemoveInstance()
    {
        m_instance = null;
    }

    public void UnpackZip(string filePath, string unpackRoot, EVENT_ELEMENT finishFunc, bool showProgress = true, bool deleteZip = true, bool overwrite = true)
    {
        // A missing archive is only logged; it is not queued and its finishFunc is never called.
        if (!File.Exists(filePath))
        {
            // 找不到文件
            DB.LogError("Can not find the unpack file in path: " + filePath);
            return;
        }

        Data data = new Data();
        data.filePath = filePath;
        data.unpackRoot = unpackRoot;
        data.finishFunc = finishFunc;
        data.showProgress = showProgress;
        data.deleteZip = deleteZip;
        data.overwrite = overwrite;

        // 正在解压，先放到队列中
        if (m_unpacking == true)
        {
            m_waitingList.Add(data);
            return;
        }

        // This keeps extraction running while the application is in the background; nothing in
        // this class sets it back.
        Application.runInBackground = true;
        m_data = data;
        BeginUnpack();
    }

    private void NextUnpack()
    {
        // 没有需要解压的了
        if (m_waitingList.Count == 0)
        {
            return;
        }

        // Queued requests are taken first in, first out.
        m_data = m_waitingList[0];
        m_waitingList.RemoveAt(0);
        BeginUnpack();
    }

    private void BeginUnpack()
    {
        if (m_data.showProgress)
        {
            CLoadSlider.Instance().CreateLoadSliderUI();
            CLoadSlider.Instance().SetTextTips("Game files extracting，Please wait patiently...");
            CLoadSlider.Instance().SetTextureBg("texture/loading01", 2);
            CLoadSlider.Instance().UpdateProgress(0.0f);
            m_instance.enabled = true;
        }

        m_unpacking = true;
        StartCoroutine(CoroutineUnpackGuard(CoroutineLoadFile()));
    }

    /// <summary>
    /// Runs an extraction step by step. An exception (a corrupt archive, a full disk) ends that
    /// archive as failed: it is logged, its finishFunc is not called and its zip is kept, the
    /// progress bar closes and the next queued archive starts.
    /// </summary>
    IEnumerator CoroutineUnpackGuard(IEnumerator routine)
    {
        while (true)
        {
            try
            {
                // The step runs inside try, but the yield stays outside it, because C# does not
                // allow yield return inside a try block that has a catch clause.
                if (!routine.MoveNext())
                {
                    yield break;
                }
            }
            catch (System.Exception e)
            {
                DB.LogError("Unpack fail: " + m_data.filePath + " " + e.Message);
                m_data.finishFunc = null;
                m_data.deleteZip = false;
                UnpackFinish();
                yield break;
            }
            // The inner routine's yielded value is passed on, so Unity waits exactly as the inner
            // routine asked.
            yield return routine.Current;
        }
    }

    IEnumerator CoroutineLoadFile()
    {
        string filePath = m_data.filePath;

        m_rate = 0;
        m_nowFile = 0;
        // The entry count is taken up front to scale the progress bar.
        m_totalFile = Util.GetZipFilenum(filePath);

        yield return new WaitForEndOfFrame();

        // 载入文件
        // The whole archive is held in memory while it is extracted.
        byte[] zipBytes = File.ReadAllBytes(filePath);

        yield return new WaitForEndOfFrame();

        // Extraction runs as its own guarded coroutine, and this routine ends right after starting
        // it; m_unpacking stays true until extraction calls UnpackFinish.
        StartCoroutine(CoroutineUnpackGuard(CoroutineUnpackFiles(zipBytes)));

        yield return new WaitForEndOfFrame();
    }

    IEnumerator CoroutineUnpackFiles(byte[] zipBytes)
    {
        // 得到文件夹
        string unpackRoot = m_data.unpackRoot;

        if (!Directory.Exists(unpackRoot))
        {
            Directory.CreateDirectory(unpackRoot);
        }

        MemoryStream baseStream = new MemoryStream(zipBytes);
        ZipInputStream stream = new ZipInputStream(baseStream);
        ZipEntry theEntry;

        while ((theEntry = stream.GetNextEntry()) != null)
        {
            // Example: root "/data/res/" with entry "../x" resolves to "/data/x", which does not
            // start with the root, so the entry is skipped.
            if (!IsInsideRoot(unpackRoot, theEntry.Name))
            {
                DB.LogError("Skip unpack entry outside of root: " + theEntry.Name);
                continue;
            }

            string directoryName = Path.GetDirectoryName(theEntry.Name);
            string fileName = Path.GetFileName(theEntry.Name);

            if (directoryName != string.Empty)
            {
                // The root and entry name are joined by plain concatenation, so unpackRoot must
                // end with a separator. Example: "data/" + "a/b.txt" gives "data/a/b.txt".
                Directory.CreateDirectory(unpackRoot + directoryName);
            }

            if (fileName != string.Empty)
            {
                string path = unpackRoot + theEntry.Name;

                // 是否覆盖原有文件
                if ((m_data.overwrite == true) ||
                    (m_data.overwrite == false && !File.Exists(path)))
                {
                    FileStream fileStream = File.Create(path);
                    int size = 4096;
                    byte[] data = new byte[size];

                    try
                    {
                        while (true)
                        {
                            // Read returns 0 at the end of the current entry, not at the end of
                            // the archive.
                            size = stream.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                fileStream.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    finally
                    {
                        fileStream.Close();
                    }

                }

                m_nowFile++;
                // Example: 3 files done of 12 gives a rate of 0.25.
                m_rate = (float)m_nowFile / m_totalFile;

                // One file is written per frame, so the progress bar can redraw between files.
                yield return new WaitForEndOfFrame();
            }
        }

        stream.Close();
        baseStream.Close();

        // 执行接下来事件
        yield return new WaitForEndOfFrame();

        UnpackFinish();
    }

    private static bool IsInsideRoot(string unpackRoot, string entryName)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(unpackRoot) ? "." : unpackRoot);
        // The trailing separator stops a sibling such as "/data/res2" from passing the prefix test
        // for "/data/res". An empty root means the current directory.
        root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string target = Path.GetFullPath(Path.Combine(root, entryName));
        return target.StartsWith(root, System.StringComparison.Ordinal);
    }

    void UnpackFinish()
    {
        // 执行结束函数
        m_unpacking = false;


        if (m_data.finishFunc != null)
        {
            // The callback receives the Data struct boxed as an object.
            m_data.finishFunc(m_data);
        }

        // 关闭进度条
        if (m_data.showProgress)
        {
            m_instance.enabled = false;
            CLoadSlider.Instance().CloseLoadSliderUI();
        }

        // 删除Zip
        if (m_data.deleteZip == true && File.Exists(m_data.filePath))
        {
            File.Delete(m_data.filePath);
        }

        // Finishing one archive starts the next queued one, so the queue drains without outside
        // calls.
        NextUnpack();
    }
    

}
