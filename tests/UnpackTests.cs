/*
 * Tests CUnpackManager's queue, and the first-publish and hotfix checks built on it, using zips
 * made on the fly with SharpZipLib. Requests are unpacked one at a time in the order given, while
 * a LoadSlider under the UI root shows progress. A corrupt or missing zip is logged, gets no
 * callback and does not stop the queue. RunUntil pumps PlayerLoop with short sleeps so extraction
 * has real time to finish.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

public class UnpackTests
{
    // Entries "name=text"; a name ending in "/" is a folder entry.
    private static string Zip(string dir, string file, params string[] entries)
    {
        string path = Path.Combine(dir, file);
        using (ZipOutputStream zip = new ZipOutputStream(File.Create(path)))
        {
            foreach (string entry in entries)
            {
                string[] kv = entry.Split('=');
                zip.PutNextEntry(new ZipEntry(kv[0]));
                // Folder entries and entries without "=" are written with no data.
                if (kv.Length > 1) zip.Write(Encoding.UTF8.GetBytes(kv[1]));
            }
        }
        return path;
    }

    private static void RunUntil(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // Unlike a do-while, this checks done first, so it may run no frames at all.
        while (!done() && watch.ElapsedMilliseconds < 10000)
        {
            PlayerLoop.RunFrame(0.02f);
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(done());
    }

    private static object Slider(string field)
    {
        // Reads a private field of the LoadSlider singleton through reflection.
        return typeof(CLoadSlider).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CLoadSlider.Instance());
    }

    [Fact]
    public void ZipsUnpackOneAtATimeInOrder()
    {
        TestWorld.Reset();
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        string dir = TestWorld.TempDir();
        string root = Path.Combine(dir, "root") + "/";
        Directory.CreateDirectory(root);
        File.WriteAllText(root + "a.txt", "old");
        // a.zip holds a folder entry, two files and one entry that climbs above root.
        string a = Zip(dir, "a.zip", "sub/", "a.txt=A", "sub/deep/b.txt=B", "../evil.txt=X");
        string b = Zip(dir, "b.zip", "a.txt=new", "c.txt=C");
        string none = Path.Combine(dir, "none.zip");
        // GetZipFilenum reports 3 for these four entries.
        Assert.Equal(3, Util.GetZipFilenum(a));
        List<string> done = new List<string>();
        bool cBeforeFirst = true, sliderInSecond = true;
        float progress = 0;
        CUnpackManager unpack = CUnpackManager.GetInstance();
        // Records whether b.zip's c.txt already exists when a.zip's callback runs, which shows b
        // has not started yet.
        unpack.UnpackZip(a, root, d => { done.Add(((CUnpackManager.Data)d).filePath); cBeforeFirst = File.Exists(root + "c.txt"); });
        // With these false flags, b.zip runs with no slider shown and the zip file is left in
        // place, while a.zip is deleted after unpacking.
        unpack.UnpackZip(b, root, d => { done.Add(((CUnpackManager.Data)d).filePath); sliderInSecond = GameObject.Find("LoadSlider") != null; }, false, false, false);
        // none.zip is never created, so it is only logged and gets no callback, and the count
        // stops at 2.
        unpack.UnpackZip(none, root, d => done.Add(none));

        Assert.Same(CCameraControl.GetInstance().uiRoot.transform, GameObject.Find("LoadSlider").transform.parent);
        Assert.Equal("texture/loading01", Slider("m_strBgPath"));
        Assert.Contains("extracting", (string)Slider("m_strTips"));
        // Keeps the highest progress seen, since the field is only sampled between frames.
        RunUntil(() => { progress = Math.Max(progress, (float)Slider("m_fProgress")); return done.Count == 2; });
        TestWorld.Frames(3);

        Assert.Equal(new[] { a, b }, done);
        Assert.False(cBeforeFirst);
        Assert.False(sliderInSecond);
        Assert.True(progress > 0.5f);
        // a.txt ends as A: a.zip replaced the old text, and b.zip's copy of a.txt did not
        // overwrite it.
        Assert.Equal("A", File.ReadAllText(root + "a.txt"));
        Assert.Equal("B", File.ReadAllText(root + "sub/deep/b.txt"));
        Assert.Equal("C", File.ReadAllText(root + "c.txt"));
        // The "../" entry is skipped and logged, so nothing is written outside root.
        Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
        Assert.Contains("Skip unpack entry outside of root: ../evil.txt", log.ToString());
        Assert.Contains("Can not find the unpack file in path: " + none, log.ToString());
        Assert.False(File.Exists(a));
        Assert.True(File.Exists(b));
    }

    [Fact]
    public void ACorruptZipFailsWithoutItsCallbackAndTheQueueGoesOn()
    {
        TestWorld.Reset();
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        string dir = TestWorld.TempDir();
        string bad = Zip(dir, "bad.zip", "a.txt=AAAA", "b.txt=B");
        byte[] bytes = File.ReadAllBytes(bad);
        // The local header's CRC no longer matches the data.
        bytes[14] ^= 0xff;
        File.WriteAllBytes(bad, bytes);
        string good = Zip(dir, "good.zip", "c.txt=C");
        List<string> done = new List<string>();
        CUnpackManager.GetInstance().UnpackZip(bad, dir + "/", d => done.Add("bad"));
        // good.zip is queued behind bad.zip and still unpacks after bad.zip fails.
        CUnpackManager.GetInstance().UnpackZip(good, dir + "/", d => done.Add("good"), false);
        RunUntil(() => done.Count == 1);
        TestWorld.Frames(3);

        Assert.Equal(new[] { "good" }, done);
        Assert.Contains("Unpack fail: " + bad, log.ToString());
        Assert.True(File.Exists(bad));
        // The slider shown for bad.zip is removed after it fails.
        Assert.Null(GameObject.Find("LoadSlider"));
    }

    [Fact]
    public void FirstInstallUnpacksTheBundledZipBeforeTheCallback()
    {
        TestWorld.Reset();
        string streaming = TestWorld.TempDir();
        // Entries under lua/ go to targetLuaPath and those under asset/ go to targetAssetPath.
        string zip = Zip(streaming, "firstpublish.zip", "lua/main.lua=print(1)", "asset/x.txt=X");
        string seen = null, original = Application.streamingAssetsPath;
        try
        {
            // Points the bundled-zip lookup at the temp folder; the finally block restores the
            // path.
            Application.streamingAssetsPath = streaming;
            CFirstPublishManager.GetInstance().CheckFirstPublish(() => seen = File.ReadAllText(GlobalPath.targetLuaPath + "main.lua"));
            Assert.NotNull(GameObject.Find("LoadSlider"));
            RunUntil(() => seen != null);
            Assert.Equal("print(1)", seen);
            Assert.Equal("X", File.ReadAllText(GlobalPath.targetAssetPath + "x.txt"));
            // The bundled zip stays in place after unpacking.
            Assert.True(File.Exists(zip));

            seen = null;
            // Once the first install has been unpacked, the check calls back immediately without
            // unpacking again.
            CFirstPublishManager.GetInstance().CheckFirstPublish(() => seen = "at once");
            Assert.Equal("at once", seen);
        }
        finally
        {
            Application.streamingAssetsPath = original;
        }
    }

    [Fact]
    public void NewerHotfixIsUnpackedAndRecordedBeforeTheCallback()
    {
        TestWorld.Reset();
        string hotfix = Path.Combine(TestWorld.TempDir(), "g", "hotfix");
        Directory.CreateDirectory(hotfix);
        // The trailing newline after the version is tolerated, since "2" is what gets recorded.
        File.WriteAllText(Path.Combine(hotfix, "version.txt"), "2\n");
        Zip(hotfix, "2.zip", "lua/main.lua=new", "asset/a.txt=A");
        string seen = null, server = GlobalPath.serverRoot;
        try
        {
            // The server root is the temp folder two levels above hotfix, so the check reads
            // <root>/g/hotfix/.
            GlobalPath.serverRoot = new Uri(Path.GetDirectoryName(Path.GetDirectoryName(hotfix))).AbsoluteUri + "/";
            GlobalPath.gameName = "g";
            // The callback sees the recorded version "2" and the new main.lua, so both are in
            // place before it runs.
            CHotfixManager.GetInstance().CheckHotfix(() => seen = GameData.getInstance().GetLocalValue(GameData.key_hotfixVersion) + File.ReadAllText(GlobalPath.targetLuaPath + "main.lua"));
            RunUntil(() => seen != null);
            Assert.Equal("2new", seen);
            Assert.Equal("A", File.ReadAllText(GlobalPath.targetAssetPath + "a.txt"));
            // The downloaded hotfix.zip is removed after unpacking.
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "hotfix.zip")));

            // The local version now equals the server's, so the second check unpacks nothing and
            // the local edit survives.
            File.WriteAllText(GlobalPath.targetLuaPath + "main.lua", "mine");
            seen = null;
            CHotfixManager.GetInstance().CheckHotfix(() => seen = File.ReadAllText(GlobalPath.targetLuaPath + "main.lua"));
            RunUntil(() => seen != null);
            Assert.Equal("mine", seen);
        }
        finally
        {
            GlobalPath.serverRoot = server;
        }
    }
}
