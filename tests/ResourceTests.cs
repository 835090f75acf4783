/*
 * Checks CResourceManager.LoadAsyn's queue. Callbacks wait for the next frame, importance requests
 * run before normal ones, a missing asset still calls back with null data and a log line, and a
 * prefab is cloned only when the request asks for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ResourceTests
{
    [Fact]
    public void LoadAsynCallsBackNextFrameImportantFirstClonedWhenAsked()
    {
        TestWorld.Reset();
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        GameObject prefab = new GameObject("hero");
        ScriptableObject scene = ScriptableObject.CreateInstance<ScriptableObject>();
        Resources.Add("hero", prefab);
        Resources.Add("sceneData", scene);
        List<CAssetInfo> got = new List<CAssetInfo>();
        CResourceManager res = CResourceManager.GetInstance();
        // The request with 7 and true gets 7 back as param and a clone of the prefab. The later
        // request with false gets the prefab itself.
        res.LoadAsyn("hero", d => got.Add((CAssetInfo)d), CResourceManager.priority.normal, 7, true, false);
        res.LoadAsyn("none", d => got.Add((CAssetInfo)d), CResourceManager.priority.normal, null, false, false);
        res.LoadAsyn("sceneData", d =>
        {
            got.Add((CAssetInfo)d);
            res.LoadAsyn("hero", e => got.Add((CAssetInfo)e), CResourceManager.priority.importance, null, false, false);
        }, CResourceManager.priority.importance, null, false, false);
        Assert.Empty(got);

        TestWorld.Frames(1);
        // sceneData was queued last but runs first because of its importance priority; the two
        // normal requests keep their order.
        Assert.Equal(new[] { "sceneData", "hero", "none" }, got.ConvertAll(i => i.name));
        Assert.Same(scene, got[0].data);
        Assert.True(got[0].isTypeSce());
        Assert.True(got[1].isTypeCom());
        Assert.Equal(7, got[1].param);
        Assert.NotSame(prefab, got[1].data);
        Assert.Equal("hero", got[1].data.name);
        Assert.Null(got[2].data);
        Assert.Contains("no asset none", log.ToString());

        // Asked in a callback: loaded the frame after, not cloned.
        TestWorld.Frames(1);
        Assert.Same(prefab, got[3].data);
    }
}
