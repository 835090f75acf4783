/*
 * Tests for the camera controller and the camera helpers around it, stepped frame by frame. Tick
 * runs the engine frame, then the Lua update, then the camera's late update, with a default frame
 * time of 20 ms. Near compares vectors to within 0.001, and Behind gives the offset of a camera at
 * a given distance and pitch. The tests cover following with a distance tween and head UIs,
 * shaking, cull distances, the film effect, path tweens with motion blur, and the orbit and
 * mouse-driven test cameras.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class CameraTests
{
    // One frame as CMainProgram.LateUpdate ticks Lua and the camera.
    private static void Tick(CCameraControl cam, int frames, float dt = 0.02f)
    {
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.RunFrame(dt);
            CLuaManager.getInstance().OnUpdate();
            cam.OnLateUpdate();
        }
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
    }

    private static Vector3 Behind(float distance, float angle)
    {
        // The offset is the point at distance straight back along -z, pitched up by angle about x.
        // For example, Behind(10, 40) is about (0, 6.43, -7.66).
        return Quaternion.AngleAxis(angle, Vector3.right) * new Vector3(0, 0, -distance);
    }

    [Fact]
    public void FollowCameraSitsBehindTheAvatarTweensDistanceAndMovesHeadUIs()
    {
        CCameraControl cam = TestWorld.Reset();
        CLuaManager.getInstance().InitLua("main");
        Resources.Add("hero", new GameObject("hero"));
        // With no ground in this world the avatar ends up at height 50, which is why the target
        // below is (3, 50, 4). The camera's default pitch, seen through Behind, is 40 degrees.
        CAvatarManager.getInstance().CreateAvatar(new CAvatarInitData { uid = "a", assetName = "hero", posX = 3, posZ = 4 });
        TestWorld.Frames(2);
        CAvatar ava = CAvatarManager.getInstance().GetAvatar("a");
        CAvatarHeadUIManager.GetInstance().AddHeadUIClone(new GameObject("head"));
        CAvatarHeadUIManager.GetInstance().AddHeadUI("a");
        cam.SetTargetTrans(ava.transform);

        cam.SetDistance(10);
        Tick(cam, 1);
        Vector3 target = new Vector3(3, 50, 4);
        Near(target + Behind(10, 40), cam.transform.position);
        Near((target - cam.transform.position).normalized, cam.transform.forward);
        // The head UI for "a" is placed at the avatar's own position.
        Near(target, CAvatarHeadUIManager.GetInstance().GetUIComp("a").transform.position);

        // 10 steps of 0.2, one each 20 ms.
        cam.SetDistance(8);
        Tick(cam, 1);
        float mid = (cam.transform.position - target).magnitude;
        Assert.True(mid > 8.1f && mid < 9.9f, "mid " + mid);
        Tick(cam, 12);
        // After one tick the distance is strictly between its start and end. Thirteen ticks, more
        // than the ten steps, land exactly on 8.
        Assert.Equal(8f, (cam.transform.position - target).magnitude, 3);

        cam.SetAngleX(0);
        ava.transform.position = new Vector3(0, 1, 0);
        Tick(cam, 1);
        // With pitch 0 the camera sits level with the target, 8 straight back. A moved target is
        // followed within one tick.
        Near(new Vector3(0, 1, -8), cam.transform.position);
        Near(new Vector3(0, 1, 0), CAvatarHeadUIManager.GetInstance().GetUIComp("a").transform.position);
    }

    [Fact]
    public void ShakeWaitsItsDelayThenStepsThePatternAndResets()
    {
        CCameraControl cam = TestWorld.Reset();
        GameObject target = new GameObject("t");
        cam.SetTargetTrans(target.transform);
        cam.SetDistance(10);
        // The asserts show only x moves, at most by vibrateX. Both the pattern and the countdown
        // of vibrateXTimes to 0 end the shake, and isVibrating is then cleared.
        CVibrateInfo info = new CVibrateInfo { isVibrating = true, delay = 0.03f, vibrateTimes = 0.09f, vibrateX = 0.5f, vibrateXTimes = 1, vibrateYTimes = 1, vibrateZTimes = 1 };
        cam.VibrateInfo = info;
        Vector3 pose = Behind(10, 40);
        float[] xs = new float[8];
        for (int i = 0; i < 8; i++)
        {
            Tick(cam, 1);
            Vector3 off = cam.transform.position - pose;
            Assert.Equal(0f, off.y, 4);
            Assert.Equal(0f, off.z, 4);
            xs[i] = off.x;
        }
        // 2 frames of delay, 1 to count in, then +0.5 and later -0.5 on x.
        Assert.All(xs[..3], x => Assert.Equal(0f, x, 4));
        // Frame 3 holds +0.5, frame 5 holds -0.5, and frame 7 is back at rest. The frames between
        // are not checked.
        Assert.Equal(0.5f, xs[3], 4);
        Assert.Equal(-0.5f, xs[5], 4);
        Assert.Equal(0f, xs[7], 4);
        Assert.False(info.isVibrating);
        Assert.Equal(0, info.vibrateXTimes);
    }

    [Fact]
    public void ViewsRangeCullsLayers11To14UntilFollowingIsSwitchedOff()
    {
        CCameraControl cam = TestWorld.Reset();
        GameObject target = new GameObject("t");
        cam.SetTargetTrans(target.transform);
        cam.SetDistance(10);
        cam.SetViewsRange(60);
        Tick(cam, 1);
        float[] cull = cam.camera.layerCullDistances;
        for (int i = 0; i < 32; i++)
        {
            // Only layers 11 to 14 get the 60 range. A 0 leaves a layer at the camera's far clip
            // plane, as Unity treats 0 in layerCullDistances.
            Assert.Equal(i >= 11 && i <= 14 ? 60f : 0f, cull[i]);
        }

        // Switching following off clears every cull distance at once, without a tick. The camera
        // also stops tracking, so the moved target leaves it where it was.
        cam.IsFollow = false;
        Assert.All(cam.camera.layerCullDistances, d => Assert.Equal(0f, d));
        target.transform.position = new Vector3(5, 0, 0);
        Tick(cam, 1);
        Near(Behind(10, 40), cam.transform.position);
        cam.IsFollow = true;
        Tick(cam, 1);
        // Turning following back on moves the camera to the new target in a single tick.
        Near(new Vector3(5, 0, 0) + Behind(10, 40), cam.transform.position);
    }

    [Fact]
    public void FilmEffectBlitsThroughItsMaterialOnceATypeUntilItsTimeOrStop()
    {
        CCameraControl cam = TestWorld.Reset();
        cam.mainCamera.enabled = true;
        CCamEffectMgr mgr = CCamEffectMgr.GetInstance();
        Assert.False(mgr.enabled);
        mgr.Play(1, 100);
        // A second Play of a type that is already running adds no second component and keeps the
        // first duration: the effect ends at 100 ms, not 500.
        mgr.Play(1, 500);
        Assert.Single(cam.GetComponents<CClassicFilmCam>());
        TestWorld.Frames(4);
        // One blit per frame through the effect's own material.
        Assert.Equal(4, Graphics.blitCount);
        Assert.Equal("Game/ClassicFilmEffect", Graphics.lastMaterial.shader.name);
        Assert.Equal(1f, Graphics.lastMaterial.GetFloat("_LuminosityAmount"));
        // 5 frames of 20 ms reach the 100 ms.
        TestWorld.Frames(1);
        Assert.Null(cam.GetComponent<CClassicFilmCam>());
        Assert.Equal(4, Graphics.blitCount);
        // The component goes on the frame the time runs out, with no blit that frame. The manager
        // disables itself only on the next frame.
        Assert.True(mgr.enabled);
        TestWorld.Frames(1);
        Assert.False(mgr.enabled);

        // A time of 0 plays until Stop; Stop of another type leaves it.
        mgr.Play(1, 0);
        TestWorld.Frames(20);
        mgr.Stop(2);
        Assert.NotNull(cam.GetComponent<CClassicFilmCam>());
        mgr.Stop(1);
        TestWorld.Frames(1);
        Assert.Null(cam.GetComponent<CClassicFilmCam>());
        Assert.False(mgr.enabled);
    }

    [Fact]
    public void PathMovesTheCameraWithBlurOnShortLegsCallsLuaAndRestoresFollowing()
    {
        CCameraControl cam = TestWorld.Reset();
        cam.mainCamera.enabled = true;
        CLuaManager.getInstance().InitLua("main");
        SLua.LuaSvr.mainState.doString("function camEnd() print('cam path end') end");
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        GameObject target = new GameObject("t");
        target.transform.position = new Vector3(0, 0, 20);
        cam.SetTargetTrans(target.transform);
        cam.SetDistance(10);
        CamPathTween path = cam.gameObject.AddComponent<CamPathTween>();
        path.EndEvent = "camEnd";
        TestWorld.Frames(1);

        // Each entry has seven numbers, and the asserts show the first three as the position and
        // the next two as pitch and yaw. The sixth is the leg's time in seconds and the seventh a
        // wait after it. Starting a path switches camera following off.
        path.SetPath("0,4,-8,30,0,0.5,0.25|8,4,0,0,90,1,0");
        Assert.False(cam.IsFollow);
        Tick(cam, 2, 0.125f);
        // After 0.25 s of the 0.5 s leg, the position and the 15 degree pitch are half the first
        // entry's (0,4,-8) and 30.
        Near(new Vector3(0, 2, -4), cam.transform.position);
        Near(new Vector3(15, 0, 0), cam.transform.localEulerAngles);
        MotionBlur blur = cam.GetComponent<MotionBlur>();
        Assert.True(blur.enabled);
        Assert.Equal("Screen/MotionBlur", blur.shader.name);
        // 3 blits on the first frame (accumulation started), 2 after.
        Assert.Equal(5, Graphics.blitCount);
        // Leg end at frame 4, stay to frame 7, then the 1 s leg without blur.
        Tick(cam, 4, 0.125f);
        Near(new Vector3(0, 4, -8), cam.transform.position);
        Tick(cam, 5, 0.125f);
        // On the 1 s leg the blur is off, and the blit count stays the same to the end of that
        // leg.
        Assert.False(blur.enabled);
        int blits = Graphics.blitCount;
        // Halfway through the second leg, (4,4,-4) lies midway between the two entries' positions.
        Near(new Vector3(4, 4, -4), cam.transform.position);
        Tick(cam, 4, 0.125f);
        Near(new Vector3(8, 4, 0), cam.transform.position);
        Assert.Equal(blits, Graphics.blitCount);
        Assert.DoesNotContain("cam path end", log.ToString());
        // The named Lua function is called and following is restored on the tick after the last
        // leg ends, not on the tick that reaches it. The next tick puts the camera back behind the
        // target.
        Tick(cam, 1, 0.125f);
        Assert.True(cam.IsFollow);
        Assert.False(path.enabled);
        Assert.Contains("cam path end", log.ToString());
        Tick(cam, 1);
        Near(new Vector3(0, 0, 20) + Behind(10, 40), cam.transform.position);
    }

    [Fact]
    public void TriggeredPathEndsEarlyOnEndTweenAndKeepsTheCameraWhenNotReset()
    {
        CCameraControl cam = TestWorld.Reset();
        cam.SetTargetTrans(new GameObject("t").transform);
        cam.SetDistance(10);
        CamPathTween path = cam.gameObject.AddComponent<CamPathTween>();
        path.EndResetMainCam = false;
        TestWorld.Frames(1);
        // An empty entry is skipped; the turn to 350 degrees goes the short way round.
        path.pathStr = new[] { "", "0,4,-8,0,350,0.5,0", "8,4,0,0,0,0.5,0" };
        path.IsTrigger = true;
        path.enabled = true;
        Tick(cam, 3, 0.125f);
        Assert.False(cam.IsFollow);
        Assert.True(cam.GetComponent<MotionBlur>().enabled);
        Near(new Vector3(0, 2, -4), cam.transform.position);
        // The yaw turns toward 350 through -5 rather than +175, which is 10 degrees the short way
        // halved.
        Assert.Equal(-5f, Mathf.DeltaAngle(0, cam.transform.localEulerAngles.y), 2);

        // EndTween stops the blur and the path at once. With EndResetMainCam false, following
        // stays off and the camera keeps its place until ResetMainCam is called.
        path.EndTween();
        Assert.False(cam.GetComponent<MotionBlur>().enabled);
        Assert.False(path.enabled);
        Assert.False(cam.IsFollow);
        Tick(cam, 3, 0.125f);
        Near(new Vector3(0, 2, -4), cam.transform.position);
        path.ResetMainCam();
        Tick(cam, 1);
        Near(Behind(10, 40), cam.transform.position);

        // With isUseFormatStr the trigger plays formatStr, and the same path again once it is used.
        path.isUseFormatStr = true;
        path.formatStr = "0,1,0,0,0,0.25,0";
        for (int i = 0; i < 2; i++)
        {
            // The camera is put back at the origin each pass, so the 0.25 s leg to (0,1,0) is at
            // (0,0.5,0) two ticks in. Over both passes the path finishes and disables itself, so a
            // used path can be triggered again.
            cam.transform.position = Vector3.zero;
            path.IsTrigger = true;
            path.enabled = true;
            Tick(cam, 2, 0.125f);
            Near(new Vector3(0, 0.5f, 0), cam.transform.position);
            Tick(cam, 3, 0.125f);
            Assert.False(path.enabled);
        }
    }

    [Fact]
    public void UiCameraOrbitsItsTargetAndTestCameraTurnsAndZoomsWithTheMouse()
    {
        TestWorld.Reset(false);
        GameObject role = new GameObject("role");
        role.transform.position = new Vector3(1, 2, 3);
        UICamCtrl ui = new GameObject("ui").AddComponent<UICamCtrl>();
        ui.targetTransform = role.transform;
        SceneCameraTest test = new GameObject("test").AddComponent<SceneCameraTest>();
        test.roleTF = role.transform;
        TestWorld.Frames(1);
        // UICamCtrl orbits its target at distance 8 and pitch 45. SceneCameraTest uses distance
        // 10, and its settings appear as the two GUI labels.
        Near(role.transform.position + Behind(8, 45), ui.transform.position);
        Near(role.transform.position + Quaternion.Euler(45, 0, 0) * new Vector3(0, 0, -10), test.transform.position);
        Assert.Equal(new[] { "angle : x:45, y:0, z:0 speed:5, min:6, max:85", "distance : x:0, y:0, z:10, min:5, max:50, scrollSpeed:1" }, GUI.labels);

        Input.SetAxis("Mouse X", 2);
        TestWorld.Frames(1);
        // The mouse axis turns the test camera only while button 0 is held. Then an axis of 2 at
        // speed 5 gives -10 degrees of yaw, and both position and facing follow it.
        Assert.Equal(0f, test.angleY);
        Input.SetMouseButton(0, true);
        TestWorld.Frames(1);
        Assert.Equal(-10f, test.angleY);
        Near(role.transform.position + Quaternion.Euler(45, -10, 0) * new Vector3(0, 0, -10), test.transform.position);
        Near(Quaternion.Euler(45, -10, 0) * Vector3.forward, test.transform.forward);

        Input.SetMouseButton(0, false);
        Input.SetAxis("Mouse ScrollWheel", -500);
        TestWorld.Frames(1);
        // Scrolling one way lengthens the distance, here from 10 to 20 in a frame, and it stops at
        // the label's max of 50. A large scroll the other way clamps it to the min of 5.
        Assert.Equal(20f, test.distanceZ, 3);
        TestWorld.Frames(3);
        Assert.Equal(50f, test.distanceZ);
        Input.SetAxis("Mouse ScrollWheel", 5000);
        TestWorld.Frames(1);
        Assert.Equal(5f, test.distanceZ);
        Assert.Contains("z:5, min:5", GUI.labels[1]);
    }
}
