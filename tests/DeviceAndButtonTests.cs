/*
 * Tests for two small services: PhoneInfo, which reports device and platform details, and
 * UISkillButtonSystem, which passes skill button presses on to delegates. The PhoneInfo test
 * checks each answer against the engine's SystemInfo and Screen values, with fixed answers for a
 * PC. The button test checks which child buttons get hooked and when the delegates receive the
 * button's name.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;
using Xunit;

public class DeviceAndButtonTests
{
    [Fact]
    public void PhoneInfoAnswersFromTheEngineAndKeepsTheChannelName()
    {
        TestWorld.Reset(false);
        PhoneInfo p = PhoneInfo.Instance;
        // PhoneInfo is a single shared instance, so the user name set at the end is visible
        // through Instance.
        Assert.Same(p, PhoneInfo.Instance);
        Screen.SetResolution(800, 600, false);
        string res = p.GetResolution();
        Screen.SetResolution(1280, 720, false);
        // The resolution string is built when GetResolution is called, so the later change does
        // not alter it.
        Assert.Equal("800*600", res);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, p.GetDeviceID());
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, p.GetUuid());
        Assert.Equal("PC", p.GetModel());
        Assert.Equal("WIFI", p.GetNetworkType());
        Assert.Equal(SystemInfo.operatingSystem, p.GetOS());
        Assert.Equal(SystemInfo.systemMemorySize.ToString(), p.GetTotalMemory());
        Assert.InRange(long.Parse(p.GetAvailMemory()), 1, long.MaxValue);
        Assert.Equal(SystemInfo.processorType, p.GetCpuName());
        string ip = p.GetAddressIP();
        // The address is either empty or a real, non-loopback IP.
        Assert.True(ip == "" || !IPAddress.IsLoopback(IPAddress.Parse(ip)));
        Assert.Equal("", p.GetNetworkCode() + p.GetProvidersName() + p.GetReferer() + p.GetAdParam() + p.GetPayWay() + p.GetIDFA());
        Assert.Equal("", p.GetUserName());
        p.SetUserName("store1");
        Assert.Equal("store1", PhoneInfo.Instance.GetUserName());
    }

    [Fact]
    public void PressAndReleaseReachTheDelegatesWithTheButtonName()
    {
        TestWorld.Reset(false);
        UISkillButtonSystem sys = new GameObject("skills").AddComponent<UISkillButtonSystem>();
        Dictionary<string, GameObject> btn = new Dictionary<string, GameObject>();
        foreach (string n in new[] { "ui_btn1", "ui_btn3", "ui_btn4", "ui_btn5" })
        {
            btn[n] = new GameObject(n);
            btn[n].transform.parent = sys.transform;
        }
        sys.AddBtnEvents();
        // This press comes before the delegates are assigned, and nothing is recorded for it.
        btn["ui_btn1"].SendMessage("OnPress", true);
        List<string> got = new List<string>();
        sys.EventCall_SkillBtn_Press = n => got.Add("press " + n);
        sys.EventCall_SkillBtn_PressRelease = n => got.Add("release " + n);
        TestWorld.Frames(1);
        foreach (string n in btn.Keys)
        {
            btn[n].SendMessage("OnPress", true);
            btn[n].SendMessage("OnPress", false);
        }
        // Only buttons 1, 3 and 4 are hooked by the call without arguments, so ui_btn5 reports
        // nothing.
        Assert.Equal(new[] { "press ui_btn1", "release ui_btn1", "press ui_btn3", "release ui_btn3", "press ui_btn4", "release ui_btn4" }, got);
        sys.AddBtnEvents(5);
        // AddBtnEvents(5) hooks ui_btn5 only now. Its earlier press went unseen, so the only new
        // entry is this release.
        btn["ui_btn5"].SendMessage("OnPress", false);
        Assert.Equal("release ui_btn5", got[6]);
    }
}
