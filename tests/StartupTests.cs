/*
 * Drives the full startup that Program.BuildScene builds, one frame at a time. It reads the game
 * name and package info from a server root, compares bundled, local and server versions, may
 * initialise the login SDK, and then enables CMainProgram, which runs main.lua. Start sets the
 * GlobalPath switches every test relies on, and RunUntil pumps PlayerLoop with short sleeps so web
 * and file work has real time to finish.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class StartupTests
{
    // The stand-in web server that .ci/run starts (GlobalPath's default).
    private static readonly string LocalServer = GlobalPath.serverRoot;

    private static StringWriter Start(string serverRoot)
    {
        TestWorld.Reset(false);
        // The checks read these switches only as frames run, so a test can still change them after
        // Start returns.
        GlobalPath.serverRoot = serverRoot;
        GlobalPath.hotfix_flag = true;
        GlobalPath.platform_macro = 1;
        GlobalPath.isReLogin = false;
        GlobalPath.IsInternalNotSDK = true;
        GlobalPath.firstPublish_flag = true;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Program.BuildScene();
        return log;
    }

    private static void RunUntil(Func<bool> done)
    {
        // Caps the wait at 10 s of wall-clock time. The do-while always runs at least one frame.
        Stopwatch watch = Stopwatch.StartNew();
        do
        {
            PlayerLoop.RunFrame(0.02f);
            System.Threading.Thread.Sleep(5);
        }
        while (!done() && watch.ElapsedMilliseconds < 10000);
        // Fails the test when the time ran out before done became true.
        Assert.True(done());
    }

    // A server folder of plain files, as stubs/server is laid out.
    private static string FileServer(string gameName, string package, string hotfixVersion)
    {
        // Builds a temporary server root holding gamename.txt, with packageinfo.json and
        // hotfix/version.txt under a folder named after the game.
        string dir = TestWorld.TempDir();
        File.WriteAllText(Path.Combine(dir, "gamename.txt"), gameName);
        Directory.CreateDirectory(Path.Combine(dir, gameName, "hotfix"));
        File.WriteAllText(Path.Combine(dir, gameName, "packageinfo.json"), package);
        File.WriteAllText(Path.Combine(dir, gameName, "hotfix", "version.txt"), hotfixVersion);
        // Returns a file URI with a trailing slash so relative paths can be appended.
        return new Uri(dir).AbsoluteUri + "/";
    }

    [Fact]
    public void StartRunsTheChecksThenLuaMainAndTheBackKeyQuits()
    {
        StringWriter log = Start(LocalServer);
        Directory.CreateDirectory(GlobalPath.targetLuaPath);

        // Startup is over once CMainProgram is enabled.
        RunUntil(() => CMainProgram.GetInstance().enabled);

        Assert.Equal("mygame", GlobalPath.gameName);
        Assert.Contains("\"hotfix\"", GlobalPath.packageInfo);
        // The bundled big version 1 is newer than the local 0: the downloaded Lua is wiped.
        Assert.False(Directory.Exists(GlobalPath.targetLuaPath));
        Assert.Equal("1", GameData.getInstance().GetLocalValue(GameData.key_bigVersion));
        Assert.Contains("Hotfix check: local 0, server 0", log.ToString());
        Assert.Contains("main.lua ran", log.ToString());

        // The Escape press and release take one frame each; the quit also releases CNetMonitor.
        Input.SetKey(KeyCode.Escape, true);
        TestWorld.Frames(1);
        Input.SetKey(KeyCode.Escape, false);
        TestWorld.Frames(1);
        Assert.True(Application.isQuitting);
        Assert.Contains("CNetMonitor released", log.ToString());
    }

    [Fact]
    public void GameNameZeroStopsTheStart()
    {
        StringWriter log = Start(FileServer("0", "{}", "0"));

        RunUntil(() => log.ToString().Contains("Game Name Fail"));
        // A few extra frames show nothing else starts after the failure.
        TestWorld.Frames(5);

        Assert.False(CMainProgram.GetInstance().enabled);
        Assert.DoesNotContain("main.lua ran", log.ToString());
    }

    [Fact]
    public void PlatformPackageAndSdkChooseTheBranch()
    {
        // Platform 5 skips the SDK and every check.
        StringWriter log = Start(LocalServer);
        // Set after Start, yet it still takes effect, because the platform is read while frames
        // run.
        GlobalPath.platform_macro = 5;
        RunUntil(() => CMainProgram.GetInstance().enabled);
        Assert.DoesNotContain("Hotfix check", log.ToString());

        // A package that sends hotfix "0" turns the hotfix check off.
        log = Start(FileServer("mygame", "{\"hotfix\":\"0\"}", "0"));
        RunUntil(() => CMainProgram.GetInstance().enabled);
        Assert.False(GlobalPath.hotfix_flag);
        Assert.DoesNotContain("Hotfix check", log.ToString());

        // With the login SDK, its Init answer goes on with the checks.
        log = Start(LocalServer);
        GlobalPath.IsInternalNotSDK = false;
        RunUntil(() => CMainProgram.GetInstance().enabled);
        Assert.Contains("Login SDK init: success", log.ToString());
        Assert.Contains("Hotfix check", log.ToString());
    }
}
