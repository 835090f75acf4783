/*
 * Checks movement helpers against a scene built from box colliders: CJumpGlide's arcing and
 * straight glides with their landing callbacks, CMovePath's terrain probe and corner path, and
 * SceneRoleTest walking a CharacterController by keys relative to a camera. Ground boxes go on the
 * Map layer, the only layer the terrain probe accepts. Each test resets the world and advances
 * motion by stepping frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GlideAndPathTests
{
    /// <summary>
    /// The box has zero height, so its surface sits at y. A unit box collider scaled by width spans
    /// x ± width / 2, for example -5 to 5 for Ground(0, 1, 10).
    /// </summary>
    private static void Ground(float x, float y, float width)
    {
        GameObject g = new GameObject("ground");
        g.layer = LayerMask.NameToLayer("Map");
        g.AddComponent<BoxCollider>();
        g.transform.position = new Vector3(x, y, 0);
        g.transform.localScale = new Vector3(width, 0, 10);
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // Compares within 0.01 and prints both vectors on failure.
        Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
    }

    [Fact]
    public void GlideFliesTheCurveForTypeOneAndTheLineOtherwiseThenLandsAndCallsBack()
    {
        TestWorld.Reset();
        GameObject go = new GameObject("avatar");
        CAvatar avatar = go.AddComponent<CAvatar>();
        CJumpGlide glide = go.AddComponent<CJumpGlide>();
        int called = 0;

        // Distance 20 at shot speed 10: 2 s, launched at 10 up under g -10, so 5 high at 1 s.
        glide.Glide(avatar, new Vector3(20, 0, 0), -10, 10, 20, 1, d => called++);
        // Fifty frames reach 1 s, so Frames without a step advances 0.02 s per frame.
        TestWorld.Frames(50);
        Near(new Vector3(10, 5, 0), go.transform.position);
        Assert.True(avatar.moveMotion.isGlide);
        // The next 55 frames pass the 2 s flight; the glide ends exactly on the target, disables
        // itself and calls back once.
        TestWorld.Frames(55);
        Assert.Equal(new Vector3(20, 0, 0), go.transform.position);
        Assert.False(avatar.moveMotion.isGlide);
        Assert.False(glide.enabled);
        Assert.Equal(1, called);

        // Type 2 at line speed 20 flies flat: 10 along after 0.5 s, landing at 1 s.
        glide.Glide(avatar, new Vector3(20, 0, 20), -10, 10, 20, 2, d => called++);
        // Twenty-five frames at 0.02 s give the 0.5 s of the flat flight.
        TestWorld.Frames(25);
        Near(new Vector3(20, 0, 10), go.transform.position);
        TestWorld.Frames(30);
        Assert.Equal(new Vector3(20, 0, 20), go.transform.position);
        Assert.False(avatar.moveMotion.isGlide);
        Assert.Equal(2, called);
    }

    [Fact]
    public void TerrainIsFoundOnTheMapLayerOnlyAndPathsGoCornerToCorner()
    {
        TestWorld.Reset();
        Ground(0, 2, 10);
        // The wall keeps the default layer, so the probe at x 30 must ignore it.
        GameObject other = new GameObject("wall");
        other.AddComponent<BoxCollider>();
        other.transform.position = new Vector3(30, 0, 0);
        CMovePath movePath = CMovePath.getInstance();
        TestWorld.Frames(1);

        // The hit on ground whose top is at 2 reports a y of 2.2 while keeping the given x and z.
        Assert.True(movePath.GetPointInTerrain(1, 3, out Vector3 point));
        Near(new Vector3(1, 2.2f, 3), point);
        // Off the Map layer: the Default-layer box below (30, 0) is not ground.
        Assert.False(movePath.GetPointInTerrain(30, 0, out point));
        // On a miss the method returns false but still fills point, keeping the given x and z.
        Assert.Equal(new Vector3(30, 50, 0), point);

        // With nothing in the way the path is only the start and the end, and the straight move is
        // allowed.
        List<Vector3> corners = movePath.MovePath(Vector3.zero, new Vector3(3, 0, 4));
        Assert.Equal(new[] { Vector3.zero, new Vector3(3, 0, 4) }, corners);
        Assert.True(movePath.isCanMovePoint(Vector3.zero, new Vector3(3, 0, 4)));
    }

    [Fact]
    public void TestRoleWalksWithTheKeysAlongTheCameraOnTheGroundAndIdles()
    {
        TestWorld.Reset();
        Ground(0, 1, 10);
        Ground(7.5f, 2, 5);
        GameObject cam = new GameObject("test camera");
        // A yaw of 90 turns the camera's forward to +x.
        cam.transform.rotation = Quaternion.Euler(0, 90, 0);
        GameObject go = new GameObject("role");
        go.AddComponent<CharacterController>();
        Animation anim = go.AddComponent<Animation>();
        anim.AddClip(new AnimationClip { name = "idle", length = 1 }, "idle");
        anim.AddClip(new AnimationClip { name = "run", length = 1 }, "run");
        go.AddComponent<SceneRoleTest>().tarCamera = cam.AddComponent<Camera>();
        go.transform.position = new Vector3(0, 5, 0);

        // One 0.1 s frame drops the role from y 5 onto the ground top at 1 and starts idle.
        TestWorld.Frames(1, 0.1f);
        Assert.Equal(new Vector3(0, 1, 0), go.transform.position);
        Assert.True(anim.IsPlaying("idle"));

        // The camera faces +x, so W steps 0.6 (speed 6 x 0.1 s) along x a frame.
        Input.SetKey(KeyCode.W, true);
        TestWorld.Frames(5, 0.1f);
        Near(new Vector3(3, 1, 0), go.transform.position);
        Assert.True(anim.IsPlaying("run"));
        // Up onto the higher ground, then stopped at 9.6: the step to 10.2 is off the map.
        TestWorld.Frames(15, 0.1f);
        Near(new Vector3(9.6f, 2, 0), go.transform.position);
        Input.SetKey(KeyCode.W, false);

        // The camera's right is -z.
        foreach ((KeyCode key, Vector3 step) in new[] { (KeyCode.S, -Vector3.right), (KeyCode.A, Vector3.forward), (KeyCode.D, -Vector3.forward) })
        {
            Vector3 before = go.transform.position;
            Input.SetKey(key, true);
            TestWorld.Frames(1, 0.1f);
            Input.SetKey(key, false);
            Near(before + step * 0.6f, go.transform.position);
        }
        // Once no key is held the role returns to idle. The three steps leave x at 9.6 - 0.6 = 9
        // and z at +0.6 - 0.6 = 0.
        TestWorld.Frames(1, 0.1f);
        Assert.True(anim.IsPlaying("idle"));
        Near(new Vector3(9, 2, 0), go.transform.position);
    }
}
