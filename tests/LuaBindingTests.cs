/*
 * Runs a Lua script through CLuaManager against the bound types. It fills a CAvatarInitData record
 * from Lua and checks that wrongly typed assignments raise Lua errors, which pcall catches. It
 * then creates the avatar from that record and drives CAvatarHeadUIManager through Lua functions
 * called from C#. Lua print writes to Console, which is redirected to a StringWriter so the output
 * can be checked.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LuaBindingTests
{
    [Fact]
    public void ScriptBuildsARecordAndDrivesTheHeadUIs()
    {
        CCameraControl cam = TestWorld.Reset();
        Directory.CreateDirectory(GlobalPath.targetLuaPath);
        // The script is written into targetLuaPath and loaded by the name "t", without its
        // extension.
        File.WriteAllText(GlobalPath.targetLuaPath + "t.lua", @"
local d = CAvatarInitData()
d.uid, d.isMyself, d.assetName, d.assetPath, d.avaType = 'u7', true, 'hero', '', 5
d.isUI, d.posX, d.posZ, d.isInitCapsule = true, 3, -4, 1
print(d.uid, d.isMyself, d.assetName, d.assetPath, d.avaType, d.isUI, d.posX, d.posZ, d.isInitCapsule)
print(pcall(function() d.avaType = 'x' end))
print(pcall(function() d.isMyself = 1 end))
print(pcall(function() d.posX = 1.5 end))
print(pcall(function() d.uid = {} end))
print(d.avaType, d.isMyself, d.posX, d.uid)
rec = d
local m = CAvatarHeadUIManager.GetInstance()
function heads(go)
  print('none', select('#', m:AddHeadUI('u7')), m:CheckUI('u7'), m:GetUIComp('u7'))
  print('clone', select('#', m:AddHeadUIClone(go)))
  m:AddHeadUI('u7')
  local h = m:GetUIComp('u7')
  m:AddHeadUI('u7')
  print('check', m:CheckUI('u7'), m:CheckUI('u8'))
  return h, m:GetUIComp('u7')
end
function clear() print('clear', select('#', m:ClearAll()), m:CheckUI('u7'), m:GetUIComp('u7')) end");
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        CLuaManager.getInstance().InitLua("t");
        // Printed values are joined by tabs, so the empty assetPath shows as nothing between two
        // tabs.
        Assert.Contains("u7\ttrue\thero\t\t5\ttrue\t3\t-4\t1\n", log.ToString());
        Assert.Contains("t.lua:6: integer expected at argument 2, got string\n", log.ToString());
        Assert.Contains("t.lua:7: boolean expected at argument 2, got number\n", log.ToString());
        Assert.Contains("t.lua:8: integer expected at argument 2, got number\n", log.ToString());
        Assert.Contains("t.lua:9: string expected at argument 2, got table\n", log.ToString());
        // The rejected assignments leave the earlier values in place. The 1.5 for posX is refused
        // as a non-integer number.
        Assert.Contains("5\ttrue\t3\tu7\n", log.ToString());

        GameObject hero = new GameObject("hero");
        Resources.Add("hero", hero);
        // doString hands back the Lua global rec, which casts back to the CAvatarInitData the
        // script filled.
        CAvatarManager.getInstance().CreateAvatar((CAvatarInitData)SLua.LuaSvr.mainState.doString("return rec"));
        // Two frames let the asynchronous load finish and the avatar appear under uid u7.
        TestWorld.Frames(2);
        CAvatar ava = CAvatarManager.getInstance().GetAvatar("u7");

        GameObject ui = new GameObject("headui");
        ui.SetActive(false);
        // heads returns two values, which CallFunction returns as an object array.
        object[] got = (object[])CLuaManager.getInstance().CallFunction("heads", ui);
        CAvatarHead head = (CAvatarHead)got[0];
        Assert.Same(head, got[1]);
        Assert.Equal("u7", head.uid);
        Assert.True(head.gameObject.activeSelf);
        Assert.NotSame(ui, head.gameObject);
        // Before a clone template is given, AddHeadUI returns nothing and creates nothing. After
        // AddHeadUIClone, the first AddHeadUI makes an active copy of the inactive template, and
        // the second keeps that same component.
        Assert.Contains("none\t0\tfalse\tnil\nclone\t0\ncheck\ttrue\tfalse\n", log.ToString());

        // With no headTransform, the head UI is placed at the record's posX and posZ.
        cam.OnLateUpdate();
        Assert.Equal(new Vector3(3, 50, -4), head.transform.position);
        ava.headTransform = new GameObject("head").transform;
        ava.headTransform.position = new Vector3(1, 2, 3);
        // After headTransform is set, a frame and the camera's late update move the head UI onto
        // it.
        TestWorld.Frames(1);
        cam.OnLateUpdate();
        Assert.Equal(new Vector3(1, 2, 3), head.transform.position);

        CLuaManager.getInstance().CallFunction("clear");
        TestWorld.Frames(1);
        // ClearAll destroys the head UI by the next frame, so it compares equal to null.
        Assert.True(head == null);
        Assert.Contains("clear\t0\tfalse\tnil\n", log.ToString());
    }
}
