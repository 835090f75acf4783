/*
 * Tests drive the voice manager's record, upload, playback and speech calls and check the
 * tab-separated voice_mgr callback lines that reach the console. Start resets the world, sends
 * Console output to a fresh StringWriter, then initialises Lua and the voice manager, so every
 * later callback lands in the returned log.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class VoiceTests
{
    static StringWriter Start(out string voice)
    {
        TestWorld.Reset(false);
        StringWriter log = new StringWriter();
        // Redirecting before Init is what lets the OnInitSucc line be captured.
        Console.SetOut(log);
        CLuaManager.getInstance().InitLua("main");
        CVoiceManager.getInstance().Init();
        voice = Path.Combine(Application.persistentDataPath, "voice");
        return log;
    }

    [Fact]
    public void RecordStopReportsTheLengthUploadsAndTheSpeechFails()
    {
        StringWriter log = Start(out string voice);
        CVoiceManager v = CVoiceManager.getInstance();
        // A quote in the nickname is encoded, so the login JSON stays whole.
        v.Login("a\"nn", "s1", "tok");
        v.RecordStart();
        TestWorld.Frames(1);
        // Sleeping past one second makes the reported length 1, as the assertion below expects.
        Thread.Sleep(1100);
        v.RecordStop(true);
        // The first .amr file in the voice folder names the recording; its uploaded copy keeps
        // that name.
        string key = Path.GetFileNameWithoutExtension(Directory.GetFiles(voice, "*.amr")[0]);
        string uploaded = Path.Combine(voice, "uploaded", key + ".amr");
        v.RecordStartPlay(uploaded);
        // The appended "x" names a file that does not exist, which should yield OnRecordPlayFail.
        v.RecordStartPlay(uploaded + "x");
        v.RecordStopPlay();
        v.SpeechSet();

        Assert.Contains("voice_mgr.OnInitSucc", log.ToString());
        Assert.Contains("voice_mgr.OnLoginSucc\t0", log.ToString());
        Assert.Contains("voice_mgr.OnRecordTimeLen\t" + key + "\t1\n", log.ToString());
        Assert.Contains("voice_mgr.OnRecordAndUploadSucc\t" + new Uri(uploaded).AbsoluteUri + "\t" + key + "\tfail", log.ToString());
        Assert.Contains("voice_mgr.OnRecordPlaySucc\t" + uploaded, log.ToString());
        Assert.Contains("voice_mgr.OnRecordPlayFail", log.ToString());
    }

    [Fact]
    public void DroppedRecordingsAndFailuresReachNoSuccess()
    {
        StringWriter log = Start(out string voice);
        CVoiceManager v = CVoiceManager.getInstance();
        v.RecordStart();
        v.RecordStop(false);
        // Stopping again after a dropped recording must not create the upload folder.
        v.RecordStop(true);
        Assert.False(Directory.Exists(Path.Combine(voice, "uploaded")));

        // A file where the upload folder goes makes the upload fail.
        File.WriteAllText(Path.Combine(voice, "uploaded"), "");
        v.RecordStart();
        v.RecordStop(true);
        TestWorld.Frames(1);

        // The fail line carries an empty field followed by thirteen digits.
        Assert.Matches(@"voice_mgr.OnRecordAndUploadFail\t\t\d{13}\n", log.ToString());
        // Two parts from Split means OnRecordTimeLen appears exactly once in the whole log.
        Assert.Equal(2, log.ToString().Split("OnRecordTimeLen").Length);
        Assert.DoesNotContain("OnRecordAndUploadSucc", log.ToString());
    }
}
