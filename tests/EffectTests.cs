/*
 * Exercises the effect system through its components: a CEController root with CEBase effects on
 * its children is placed by a CEOrder, played, stepped frame by frame through TestWorld, and
 * checked for interpolated values, its callback and its return to the CEfxManager pool. Each test
 * starts with TestWorld.Reset so singletons and the scene are fresh, and timed effects only move
 * as frames are stepped. The second test covers effects that start on their own under
 * CESceneController, the CETimeScale curve and CEPostBase's lazy material. The third covers stop,
 * replay, particle scale and pooling of disabled and destroyed roots.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EffectTests
{
    /// <summary>
    /// Parents the new object under the given one so components added to it are found by
    /// GetComponentsInChildren on the root.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var g = new GameObject(name);
        g.transform.parent = parent.transform;
        return g;
    }

    [Fact]
    public void EffectRootPlaysTimesOutCallsBackAndIsRecycled()
    {
        TestWorld.Reset();
        var snd = new GameObject("snd");
        // 441000 samples at 44100 Hz make a 10 s clip, so the sound no longer playing once the
        // one-second effects end shows the effect stopped it, not the clip running out.
        snd.AddComponent<AudioSource>().clip = AudioClip.Create("snd", 441000, 1, 44100, false);
        snd.AddComponent<SoundPlayer>();
        // Registers the prefab under the same name CESoundPlayer.m_name uses.
        Resources.Add("snd", snd);
        var root = new GameObject("fx");
        var ps = root.AddComponent<ParticleSystem>();
        var anim = root.AddComponent<Animation>();
        anim.AddClip(new AnimationClip { length = 1 }, "idle");
        var a = Child(root, "a");
        var mat = new Material(Shader.Find("fx"));
        mat.SetColor("_TintColor", Color.white);
        var r = a.AddComponent<Renderer>();
        r.sharedMaterial = mat;
        // The white tint starts at alpha 1 and to is 0, so the alpha falls from 1 to 0 and reads
        // 0.5 at the halfway rate.
        a.AddComponent<CERenderAlpha>().to = 0;
        var b = Child(root, "b");
        var d = Child(b, "d");
        // The tween runs from the origin to (2, 0, 0), so halfway gives (1, 0, 0); the scale runs
        // 1 to 3, giving 2, and the yaw 0 to 90, giving 45.
        b.AddComponent<CETramsPosition>().m_to = new Vector3(2, 0, 0);
        var sc = b.AddComponent<CETramsScale>();
        sc.m_from = Vector3.one;
        sc.m_to = new Vector3(3, 3, 3);
        b.AddComponent<CETramsEular>().m_to = new Vector3(0, 90, 0);
        b.AddComponent<CESoundPlayer>().m_name = "snd";
        b.AddComponent<CESetActive>().agoSet = new[] { new CEActiveGO { go = d, deltaTime = 0.3f } };
        var fx = root.AddComponent<CEController>();
        // Collecting from the whole hierarchy picks up the effects on a and b, so giving each a
        // total duration of 1 s makes them all finish together.
        fx.m_effects = root.GetComponentsInChildren<CEBase>();
        foreach (CEBase e in fx.m_effects) e.m_durationTimeTotal = 1;
        fx.m_particles = new[] { ps };
        fx.m_renderers = new[] { r };
        fx.m_animations = new[] { anim };
        var parent = new GameObject("parent").transform;
        parent.position = new Vector3(5, 0, 0);
        // The parent at (5, 0, 0) plus pos up gives the world position (5, 1, 0). particlesScale 2
        // shows as startSize 2, and layer Map reaches even the grandchild d as layer 8. key names
        // the pool list the root returns to, and param is what the callback receives.
        fx.EfxOrder = new CEOrder { parent = parent, pos = Vector3.up, Euler = new Vector3(0, 30, 0), scale = new Vector3(2, 2, 2), particlesScale = 2, layer = "Map", key = "k", param = "p" };
        object got = null;
        int calls = 0;
        // The callback receives the order's param, which is checked as "p" once the effect ends.
        fx.PlayByFn(o => { got = o; calls++; });

        Assert.Same(parent, root.transform.parent);
        Assert.Equal(new Vector3(5, 1, 0), root.transform.position);
        Assert.Equal(30f, root.transform.localEulerAngles.y, 3);
        Assert.Equal(new Vector3(2, 2, 2), root.transform.localScale);
        Assert.Equal(2f, ps.startSize);
        Assert.True(ps.isPlaying && r.enabled && anim.isPlaying);
        Assert.Equal(8, d.layer);

        // dt 0.25: the first frame ends the delay, the next two bring the effects to rate 0.5.
        TestWorld.Frames(3, 0.25f);
        Assert.Equal(0.5f, mat.GetColor("_TintColor").a);
        Assert.Equal(new Vector3(1, 0, 0), b.transform.position);
        Assert.Equal(new Vector3(2, 2, 2), b.transform.localScale);
        Assert.Equal(45f, b.transform.eulerAngles.y, 2);
        Assert.False(d.activeSelf);
        Assert.True(CSoundsManager.getInstance().getSound("snd").isPlay);

        // Three more frames take the effects past their one-second length, and every value lands
        // exactly on its end, so they clamp rather than overshoot.
        TestWorld.Frames(3, 0.25f);
        Assert.Equal(0f, mat.GetColor("_TintColor").a);
        Assert.Equal(new Vector3(2, 0, 0), b.transform.position);
        Assert.Equal(new Vector3(3, 3, 3), b.transform.localScale);
        Assert.Equal(90f, b.transform.eulerAngles.y, 2);
        Assert.True(d.activeSelf);
        Assert.False(CSoundsManager.getInstance().getSound("snd").isPlay);

        // The callback comes after the effects end. None has fired after eight frames (2 s), and
        // the ninth fires it, recycles and deactivates the root, and puts b back at its start
        // position.
        TestWorld.Frames(2, 0.25f);
        Assert.Equal(0, calls);
        TestWorld.Frames(1, 0.25f);
        Assert.Equal(1, calls);
        Assert.Equal("p", got);
        Assert.True(fx.isRecycle);
        Assert.False(root.activeSelf || ps.isPlaying || r.enabled || d.activeSelf);
        Assert.Equal(Vector3.zero, b.transform.position);

        // A recycled root has to be set active before Play. Nine more frames repeat the cycle and
        // count a second call, so the callback given to PlayByFn is kept across recycling.
        root.SetActive(true);
        fx.Play();
        TestWorld.Frames(9, 0.25f);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void SceneEffectsStartThemselvesAndLoopAfterTheirDelay()
    {
        TestWorld.Reset();
        var root = new GameObject("scene");
        // Only CESceneController is added to the root; the uv effect runs without any Play call.
        root.AddComponent<CESceneController>();
        var g = Child(root, "uv");
        var leaf = Child(g, "leaf");
        var mat = new Material(Shader.Find("fx"));
        g.AddComponent<Renderer>().sharedMaterial = mat;
        var uv = g.AddComponent<CERenderUV>();
        uv.m_modeType = CEBase.ModeType.Loop;
        uv.m_delay = 0.5f;
        uv.m_durationTimeTotal = 1;
        uv.to = new Vector2(1, 0.5f);
        // Setting Layer takes effect at once on the whole subtree, as the leaf's layer 8 shows.
        uv.Layer = "Map";
        Assert.Equal(8, leaf.layer);

        // The offset moves linearly from zero toward to, so a quarter of the way along it is a
        // quarter of (1, 0.5).
        TestWorld.Frames(4, 0.25f);
        Assert.Equal(new Vector2(0.25f, 0.125f), mat.mainTextureOffset);
        TestWorld.Frames(3, 0.25f);
        Assert.Equal(new Vector2(1, 0.5f), mat.mainTextureOffset);
        // In Loop mode the offset holds at to for these four frames, and the next frame starts the
        // cycle again at the quarter value.
        TestWorld.Frames(4, 0.25f);
        Assert.Equal(new Vector2(1, 0.5f), mat.mainTextureOffset);
        TestWorld.Frames(1, 0.25f);
        Assert.Equal(new Vector2(0.25f, 0.125f), mat.mainTextureOffset);

        var ts = new GameObject("ts").AddComponent<CETimeScale>();
        // A flat curve of 0.5 over [0, 1] holds the time scale at 0.5, so a 0.25 s frame gives a
        // scaled deltaTime of 0.125.
        ts.m_scaleCure = AnimationCurve.Linear(0, 0.5f, 1, 0.5f);
        ts.Play();
        TestWorld.Frames(3, 0.25f);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(0.125f, Time.deltaTime);
        // Back to 1 when the effect ends (2 s of scaled time) and when it is stopped.
        TestWorld.Frames(16, 0.25f);
        Assert.Equal(1f, Time.timeScale);
        // Stop has to restore the time scale too, even partway through the effect.
        ts.Play();
        TestWorld.Frames(3, 0.25f);
        ts.Stop();
        TestWorld.Frames(1, 0.25f);
        Assert.Equal(1f, Time.timeScale);

        var post = new GameObject("post").AddComponent<CEPostBase>();
        // material stays null until a shader is set; after that it is built from that shader and
        // the same instance is returned on later reads.
        Assert.Null(post.material);
        post.shader = Shader.Find("blur");
        Assert.Same(post.shader, post.material.shader);
        Assert.Same(post.material, post.material);
    }

    [Fact]
    public void StopReplayScaleAndThePoolOfDisabledAndDestroyedRoots()
    {
        TestWorld.Reset();
        var go = new GameObject("fx");
        var ps = go.AddComponent<ParticleSystem>();
        ps.startSize = 2;
        var r = go.AddComponent<Renderer>();
        var fx = go.AddComponent<CEController>();
        // With no effects and IsLoop set, five frames (1.25 s) run well past the 0.5 s duration
        // and the root is still playing and active.
        fx.m_effects = new CEBase[0];
        fx.m_particles = new[] { ps };
        fx.m_renderers = new[] { r };
        fx.m_animations = new Animation[0];
        fx.EfxOrder.key = "k";
        fx.IsLoop = true;
        fx.duration = 0.5f;
        fx.Play();
        TestWorld.Frames(5, 0.25f);
        Assert.True(fx.IsPlay && go.activeSelf);

        // The scale is applied to the base size 2, not the current one: 2 x 2 = 4, then 2 x 0.5 =
        // 1 rather than 4 x 0.5 = 2.
        fx.SetScaleParticle(2);
        Assert.Equal(4f, ps.startSize);
        fx.SetScaleParticle(0.5f);
        Assert.Equal(1f, ps.startSize);

        fx.Stop();
        Assert.False(fx.IsPlay || ps.isPlaying || r.enabled);
        fx.RePlay();
        Assert.True(fx.IsPlay && ps.isPlaying && r.enabled);

        // With dontRecycle set, Recycle only stops playback: the root stays active and isRecycle
        // stays false.
        fx.dontRecycle = true;
        fx.Recycle();
        Assert.False(fx.IsPlay || fx.isRecycle);
        Assert.True(go.activeSelf);

        fx.dontRecycle = false;
        fx.Play();
        // Deactivating a playing root recycles it, but only on the next frame.
        go.SetActive(false);
        Assert.False(fx.isRecycle);
        TestWorld.Frames(1);
        Assert.True(fx.isRecycle);
        // Reads the private pool through reflection; its lists are keyed by CEOrder.key.
        var pool = (Dictionary<string, List<CEController>>)typeof(CEfxManager).GetField("m_pool", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CEfxManager.getInstance());
        Assert.Contains(fx, pool["k"]);

        go.SetActive(true);
        // Deactivating and reactivating within one frame, with Play called again, leaves the root
        // unrecycled after that frame.
        fx.Play();
        go.SetActive(false);
        go.SetActive(true);
        fx.Play();
        TestWorld.Frames(1);
        Assert.False(fx.isRecycle);

        // A destroyed root is dropped from its pool list, and the emptied list stays under its
        // key.
        Object.Destroy(go);
        TestWorld.Frames(1);
        Assert.Empty(pool["k"]);
    }
}
