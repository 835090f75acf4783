/*
 * Tests for the avatar's animation controller, each run on a fresh test world whose frames are
 * stepped by hand with TestWorld.Frames. The Avatar helper builds a "hero" GameObject with four
 * clips, adds a CAvatar with uid "me", and sends console output into a log. Lua output from clip
 * events can then be counted with Count. The tests cover end-of-clip callbacks, loop counts and
 * looping clips, the play queue, pause, continue and stop, the cross mode setting, and clip events
 * being added, replaced and removed.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AnimationTests
{
    /// <summary>
    /// Console.SetOut is process-wide, so each call gives the caller a new, empty log. Clips come
    /// as "name:length" pairs: idle 1 s, run 0.5 s, attack 0.3 s and skill 0.4 s. These lengths set
    /// the frame counts the tests wait for.
    /// </summary>
    private static CAvatar Avatar(out StringWriter log)
    {
        TestWorld.Reset();
        CLuaManager.getInstance().InitLua("main");
        log = new StringWriter();
        Console.SetOut(log);
        GameObject go = new GameObject("hero");
        Animation anim = go.AddComponent<Animation>();
        foreach (string clip in new[] { "idle:1", "run:0.5", "attack:0.3", "skill:0.4" })
        {
            string[] c = clip.Split(':');
            anim.AddClip(new AnimationClip { name = c[0], length = float.Parse(c[1]) }, c[0]);
        }
        CAvatar ava = go.AddComponent<CAvatar>();
        ava.avatarUid = "me";
        return ava;
    }

    private static int Count(StringWriter log, string text)
    {
        // n non-overlapping occurrences split the text into n + 1 pieces. For example "aXbX" split
        // on "X" gives three pieces, so the count is 2.
        return log.ToString().Split(text).Length - 1;
    }

    [Fact]
    public void PlayCallsBackOnceTheClipIsOver()
    {
        CAvatar ava = Avatar(out StringWriter log);
        var am = ava.animationMotion;
        string done = null;
        am.Play("run", uid => done = (string)uid);
        // "nope" is not a clip; the asserts below show run keeps playing and no unit exists for
        // that name.
        am.Play("nope");
        Assert.True(ava.m_animation.IsPlaying("run"));

        // run is 0.5 s long. After six 0.1 s frames the unit reports IsOver, but the callback is
        // not called until the following frame, and it receives the avatar's uid.
        TestWorld.Frames(6, 0.1f);
        Assert.True(am.CurrentAnimation.IsOver);
        Assert.Null(done);
        TestWorld.Frames(1, 0.1f);
        Assert.Equal("me", done);
        Assert.Null(am.GetAnimationUnit("nope"));
    }

    [Fact]
    public void LoopCountsAndLoopingClipsFireEventsEachCycle()
    {
        CAvatar ava = Avatar(out StringWriter log);
        var am = ava.animationMotion;
        CAnimationUnit run = am.GetAnimationUnit("run");
        // With loopTime 3 the 0.5 s clip must pass three times, which takes 18 frames here: after
        // 17 frames it is still running.
        run.loopTime = 3;
        am.Play("run");
        // three passes of six 0.1 s frames
        TestWorld.Frames(17, 0.1f);
        Assert.False(run.IsOver);
        TestWorld.Frames(1, 0.1f);
        Assert.True(run.IsOver);

        CAnimationUnit idle = am.GetAnimationUnit("idle");
        idle.wrapMode = WrapMode.Loop;
        idle.AddClipEvent("step", "STEP", 0.2f, "left;foot");
        // The Lua handler prints the event type, the uid, the first two parameters and the
        // parameter count. The expected line shows "left;foot" arriving as a two-element list.
        SLua.LuaSvr.mainState.doString("function OnGameEvent(n, d, p) print('OnGameEvent', n, d, p[1], p[2], #p) end");
        int calls = 0;
        am.Play("idle", uid => calls++);
        // The unit's wrap mode is copied onto the engine's animation state when the clip is
        // played.
        Assert.Equal(WrapMode.Loop, ava.m_animation["idle"].wrapMode);
        TestWorld.Frames(33, 0.1f);
        Assert.Equal(3, Count(log, "OnGameEvent\tSTEP\tme\tleft\tfoot\t2\n"));
        // A looping clip never ends, so across three cycles the event fires once per cycle and the
        // end callback is never called.
        Assert.Equal(0, calls);
    }

    [Fact]
    public void QueuePlaysInOrderAndPlayDropsIt()
    {
        CAvatar ava = Avatar(out StringWriter log);
        var am = ava.animationMotion;
        string order = "";
        // The callback given to Play is called again as each queued clip ends, with
        // CurrentAnimation still naming the clip that finished, as the expected
        // "attack,run,skill," shows.
        am.Play("attack", uid => order += am.CurrentAnimation.name + ",");
        // The empty entry and the unknown "nope" are skipped, so skill follows run directly.
        am.PlayQueueParse("run;;nope;skill");
        Assert.Equal("attack", am.CurrentAnimation.name);
        TestWorld.Frames(5, 0.1f);
        Assert.True(ava.m_animation.IsPlaying("run"));
        TestWorld.Frames(7, 0.1f);
        Assert.Equal("skill", am.CurrentAnimation.name);
        TestWorld.Frames(6, 0.1f);
        Assert.Equal("attack,run,skill,", order);

        am.PlayQueue("run", "skill");
        Assert.Equal("run", am.CurrentAnimation.name);
        // A plain Play drops the pending queue: twenty frames later attack is still current, with
        // neither run nor skill following.
        am.Play("attack");
        TestWorld.Frames(20, 0.1f);
        Assert.Equal("attack", am.CurrentAnimation.name);
    }

    [Fact]
    public void PauseContinueStopAndCrossMode()
    {
        CAvatar ava = Avatar(out StringWriter log);
        var am = ava.animationMotion;
        int calls = 0;
        am.Play("run", uid => calls++);
        TestWorld.Frames(2, 0.1f);
        am.PauseAnimation();
        Assert.False(ava.m_animation.isPlaying);
        // While paused, frames do not advance the unit, so the 0.5 s clip is not over after ten
        // frames.
        TestWorld.Frames(10, 0.1f);
        Assert.False(am.CurrentAnimation.IsOver);
        am.ContinueAnimation();
        // The paused clip goes on where it was paused.
        Assert.True(ava.m_animation.IsPlaying("run"));
        Assert.True(ava.m_animation["run"].time > 0);
        Assert.Equal(am.CurrentAnimation.m_fTimePlay, ava.m_animation["run"].time);
        // Two frames before the pause plus four after it make the six frames run needs, the same
        // as an unpaused play.
        TestWorld.Frames(4, 0.1f);
        Assert.True(am.CurrentAnimation.IsOver);

        am.Play("skill", uid => calls++);
        TestWorld.Frames(2, 0.1f);
        // Stop leaves the unit neither playing nor over, and the callbacks from both Play calls
        // are never called.
        am.StopAnimation();
        TestWorld.Frames(10, 0.1f);
        Assert.False(am.IsPlaying || am.CurrentAnimation.IsOver);
        Assert.Equal(0, calls);

        CAnimationUnit skill = am.GetAnimationUnit("skill");
        skill.CrossMode = "CROSSFABE";
        Assert.True(skill.isCrossMode);
        // Any value other than "CROSSFABE" falls back to "DIRECT". An untouched unit such as idle
        // already holds "CROSSFABE".
        skill.CrossMode = "x";
        Assert.Equal("DIRECT", skill.CrossMode);
        Assert.Equal("CROSSFABE", am.GetAnimationUnit("idle").CrossMode);
    }

    [Fact]
    public void ClipEventsFireOncePerPlayAndAreAddedReplacedOrRemoved()
    {
        CAvatar ava = Avatar(out StringWriter log);
        var am = ava.animationMotion;
        CAnimationUnit attack = am.GetAnimationUnit("attack");
        attack.AddClipEvent("show", "SHOW", 0.1f, "fx");
        attack.AddClipEvent("hit", "HIT", 0.1f, "a;b");
        attack.AddClipEvent("hit2", "HIT", 0.2f, "fx");
        Assert.Equal(3, attack.m_listClipEvent.Count);
        // "show2" has the same type and time as "show", so it replaces "show" rather than adding a
        // fourth event. "hit" shares show's time but not its type, so it stays.
        attack.AddClipEvent("show2", "SHOW", 0.1f, "fx");
        Assert.Equal(3, attack.m_listClipEvent.Count);
        Assert.Null(attack.GetClipEvent("show"));

        am.Play("attack");
        TestWorld.Frames(10, 0.1f);
        am.Play("attack");
        TestWorld.Frames(10, 0.1f);
        // Each play fires both HIT events and one SHOW event once, so two plays give four and two.
        // Ten frames outlast attack's 0.3 s, so nothing repeats within a play.
        Assert.Equal(4, Count(log, "OnGameEvent\tHIT\tme"));
        Assert.Equal(2, Count(log, "OnGameEvent\tSHOW\tme"));

        attack.AddClipEvent("hit2", "HIT", 0.1f);
        attack.RemoveClipEvent("hit2");
        Assert.Equal(2, attack.m_listClipEvent.Count);
        Assert.Null(attack.GetClipEvent("hit2"));
    }
}
