/*
 * Tests for creating avatars and what they do once made. World builds a "hero" prefab with a run
 * clip and two materials, and registers it under two resource keys. It adds a flat collider on the
 * "Map" layer at height 2, then asks CAvatarManager for "me" (marked as myself) and "you".
 * Creation completes only after a frame, so World steps one frame before storing both avatars in
 * the static fields the tests share. The tests check placement and capsules, clicks and triggers
 * reaching Lua, showing and hiding, layer, colour and brightness, mounting a horse, and loading a
 * part mesh asset.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AvatarTests
{
    /// <summary>
    /// Set by World and overwritten by every test that calls it.
    /// </summary>
    private static CAvatar me, you;

    // A prefab with a clip and two materials, a thin "Map" ground at height 2, and two avatars.
    private static StringWriter World(int myCapsule, int otherCapsule)
    {
        TestWorld.Reset();
        CLuaManager.getInstance().InitLua("main");
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        GameObject hero = new GameObject("hero");
        hero.AddComponent<Animation>().AddClip(new AnimationClip { name = "run", length = 0.5f }, "run");
        hero.AddComponent<SkinnedMeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Game/MonsterShader")), new Material(Shader.Find("Diffuse")) };
        Resources.Add("avatars/hero", hero);
        Resources.Add("horse", hero);
        GameObject ground = new GameObject("ground");
        ground.AddComponent<BoxCollider>();
        ground.layer = LayerMask.NameToLayer("Map");
        ground.transform.position = new Vector3(0, 2, 0);
        // A y scale of 0 makes the ground a flat sheet at height 2.
        ground.transform.localScale = new Vector3(100, 0, 100);
        CAvatarManager.getInstance().CreateAvatar(new CAvatarInitData { uid = "me", isMyself = true, assetPath = "avatars/", assetName = "hero", posX = 3, posZ = 4, isInitCapsule = myCapsule });
        CAvatarManager.getInstance().CreateAvatar(new CAvatarInitData { uid = "you", assetPath = "", assetName = "horse", avaType = 5, posX = 500, isInitCapsule = otherCapsule });
        // Avatars are created asynchronously, so none exists until the frame below runs.
        Assert.Null(CAvatarManager.getInstance().GetMyself());
        TestWorld.Frames(1, 0.1f);
        me = CAvatarManager.getInstance().GetMyself();
        you = CAvatarManager.getInstance().GetAvatar("you");
        return log;
    }

    [Fact]
    public void CreateAvatarLoadsPlacesAndMarksMyself()
    {
        World(1, 0);

        Assert.Equal("me", me.avatarUid);
        // "me" stands at the requested x and z, 2.2 high over the ground at 2. "you", at x 500, is
        // beyond the 100-wide ground and is asserted at height 50 instead.
        Assert.Equal(new Vector3(3, 2.2f, 4), me.m_transform.position);
        Assert.Equal(50f, you.m_transform.position.y);
        Assert.Equal(5, you.m_Type);
        Assert.Equal("you", you.moveMotion.uid);
        Assert.Equal("you", you.animationMotion.GetAnimationUnit("run").m_uid);
        Assert.Same(you.transform, you.GetMoveTransform());

        // With isInitCapsule 1, "me" uses a CharacterController that moveMotion shares. The
        // asserts show height 2 with its centre at 1, half the height.
        me.SetAvatarCapsuleData(1f, 2f, 0.4f, 0.6f);
        CharacterController cc = me.GetComponent<CharacterController>();
        Assert.Same(cc, me.moveMotion.characterController);
        Assert.Equal(new Vector3(0, 1, 0), cc.center);
        Assert.Equal(2f, cc.height);
        you.SetAvatarCapsuleData(0.5f, 3f, 0.7f, 0.6f);
        // "you" was made with isInitCapsule 0, and calling InitCapsuleController(1) afterwards
        // still adds no controller. Its CapsuleCollider takes the height 3 given above.
        you.InitCapsuleController(1);
        Assert.Null(you.GetComponent<CharacterController>());
        Assert.Equal(3f, you.GetComponent<CapsuleCollider>().height);
    }

    [Fact]
    public void ClickOnAnotherAvatarAndTriggerReachLua()
    {
        StringWriter log = World(-1, -1);
        Assert.Null(me.GetComponent<Collider>());

        // A click on your own avatar does not reach Lua. A click on another avatar prints
        // OnClickAvatar with its uid and records that uid in COnClick.
        me.gameObject.SendMessage("OnMouseDown");
        Assert.DoesNotContain("OnClickAvatar", log.ToString());
        you.gameObject.SendMessage("OnMouseDown");
        Assert.Contains("OnClickAvatar\tyou", log.ToString());
        Assert.Equal("you", COnClick.getInstance().m_clickUid);

        GameObject gate = new GameObject("gate");
        gate.tag = "glide";
        // Entering a trigger tagged "glide" raises the JUMP_GLIDE game event in Lua with a nil uid
        // and the tag as its parameter.
        me.gameObject.SendMessage("OnTriggerEnter", gate.AddComponent<BoxCollider>());
        Assert.Contains("OnGameEvent\tJUMP_GLIDE\tnil\tglide", log.ToString());
    }

    [Fact]
    public void ShowHideLayerColourAndBrightnessFlash()
    {
        World(0, 0);
        SkinnedMeshRenderer smr = me.GetComponent<SkinnedMeshRenderer>();

        // Hiding switches off the renderer, the Animation and the collider but leaves the CAvatar
        // component enabled. Setting OnVisible to false also disables the component itself.
        me.OnHideOrShow = false;
        Assert.False(smr.enabled || me.m_animation.enabled || me.GetComponent<CapsuleCollider>().enabled);
        Assert.True(me.enabled);
        me.OnVisible = false;
        Assert.False(me.enabled || smr.enabled);
        me.animationMotion.Play("run");
        TestWorld.Frames(10, 0.1f);
        // With the avatar invisible, ten frames do not finish the 0.5 s run clip.
        Assert.False(me.animationMotion.CurrentAnimation.IsOver);

        me.SetLayer("Map");
        Assert.Equal(8, me.gameObject.layer);

        SkinnedMeshRenderer ysmr = you.GetComponent<SkinnedMeshRenderer>();
        // Only materials whose shader is "Game/MonsterShader" are tinted, so the Diffuse material
        // gets no _Color. "me", built from the same prefab, is untouched, so each avatar has its
        // own material instances.
        you.ChangeColor(new Color(1, 0, 0, 1), "Game/MonsterShader");
        Assert.Equal(new Color(1, 0, 0, 1), ysmr.materials[0].GetColor("_Color"));
        Assert.False(ysmr.materials[1].HasProperty("_Color"));
        Assert.False(smr.materials[0].HasProperty("_Color"));

        you.ChangeBrightness(2f, "Game/MonsterShader");
        Assert.Equal(2f, ysmr.materials[0].GetFloat("_FinalPower"));
        // The brightness holds for one frame and returns to 1 on the second.
        TestWorld.Frames(1, 0.1f);
        Assert.Equal(2f, ysmr.materials[0].GetFloat("_FinalPower"));
        TestWorld.Frames(1, 0.1f);
        Assert.Equal(1f, ysmr.materials[0].GetFloat("_FinalPower"));
    }

    [Fact]
    public void UpAndDownHorseThenDie()
    {
        World(1, 1);
        you.mountTransform = new GameObject("mount").transform;
        you.mountTransform.parent = you.m_transform;

        // UpHorse moves the horse to the rider's position, parents the rider under the horse's
        // mount point and takes over the horse's controller.
        me.UpHorse(you);
        Assert.Equal(new Vector3(3, 2.2f, 4), you.m_transform.position);
        Assert.Same(you.mountTransform, me.m_transform.parent);
        Assert.Equal("you", me.animationMotion.hUid);
        Assert.Same(you.moveMotion.characterController, me.moveMotion.characterController);
        Assert.True(me.moveMotion.InHorse);

        // Movement now goes through the horse's controller, so the horse, which GetMoveTransform
        // returns, goes from x 3 to 8.
        me.moveMotion.characterController.Move(new Vector3(5, 0, 0));
        Assert.Equal(8f, me.GetMoveTransform().position.x);
        me.DownHorse();
        Assert.Null(me.m_transform.parent);
        // Unparenting keeps the world position, so the rider stays where the horse carried it. It
        // also gets its own CharacterController back.
        Assert.Equal(new Vector3(8, 2.2f, 4), me.m_transform.position);
        Assert.Same(me.GetComponent<CharacterController>(), me.moveMotion.characterController);
        Assert.False(me.moveMotion.InHorse);

        me.SetDie(true);
        Assert.True(me.animationMotion.isDead && me.moveMotion.IsMoveStop);
    }

    [Fact]
    public void PartMeshAssetLoadsByItsSceName()
    {
        TestWorld.Reset();
        // The asset is registered under its "sce_" name. The asserts show that loading by the
        // part's asset name returns a CAssetInfo of the sce type wrapping this very object.
        CAvatarPartMeshInfo mesh = ScriptableObject.CreateInstance<CAvatarPartMeshInfo>();
        mesh.content = new[] { "sword_mesh", "sword_mat" };
        Resources.Add("sce_sword", mesh);
        CAvatarPartData part = new CAvatarPartData();
        part.SetData("weapon", "sce_sword", "");
        CAssetInfo got = null;
        CResourceManager.GetInstance().LoadAsyn(part.partAssetName, o => got = (CAssetInfo)o, CResourceManager.priority.normal, part, false, false);
        TestWorld.Frames(1);
        Assert.True(got.isTypeSce());
        Assert.Equal("sword_mat", ((CAvatarPartMeshInfo)got.data).content[1]);
    }
}
