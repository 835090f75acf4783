/*
 * Builds and drives a game character on its GameObject. Awake caches the transform, gives the
 * Animation component to CAvatarAnimation, builds and indexes its clip units, and links that
 * animation object to CAvatarMove. Update then advances animation before movement each frame.
 * Setting the avatar or horse uid pushes it into both subsystems. Other methods add a capsule
 * collider or CharacterController, toggle rendering, tint or flash materials, and mount or
 * dismount a horse by reparenting and swapping the transform that movement drives.
 */
using UnityEngine;
using System.Collections.Generic;
using SLua;


[System.Serializable]
public class CAvatarCapsule
{
    public enum CapsuleType
    {
        ColliderCapsule = 0,    //  角色采用cap碰撞器
        ControllerCapsule = 1,  //  角色采用cap移动角色控制器
    }

    public CapsuleType capsuleType = CapsuleType.ColliderCapsule;        //  角色采用的移动控制器类型
    public Vector3 center = new Vector3(0, 0.8f, 0);
    public float radius = 0.5f;
    public float height = 1.8f;
    /// <summary>
    /// This value is stored by SetAvatarCapsuleData but is not applied to the collider.
    /// </summary>
    public float boundRadius = 0.5f;                                     //  角色包围盒的大小，用于近身的判定
};

[CustomLuaClass]
public class CAvatar : MonoBehaviour {
    //组装部件
    [HideInInspector]
    public CAvatarPartAssemble m_partAssemble;

    //角色
    [HideInInspector]
    public GameObject avatar;
    [HideInInspector]
    [DoNotToLua]
    public Animation m_animation;   //  角色的所有动画集合
    public Transform m_transform;

    public int m_Type;  //0 = 客户端玩家；1 = 玩家；3 = NPC；4 = 客户端怪物；5 = 服务器怪物

    //特效挂点
    public Transform hookTransform;
    public Transform headTransform;
    public Transform mountTransform;
    public Transform wingTransform;

    //渲染组件
    private SkinnedMeshRenderer m_smr;

    //控制组件
    private Collider m_capsuleController;               //  角色胶囊状的碰撞器
    private Rigidbody m_Rigidbody;

    private string m_uidAvatar;
    private string m_uidHorse;
    private string m_uidWing;
    private string m_uidHoly;
    


    //角色胶囊状碰撞器
    public CAvatarCapsule avatarCapsule = new CAvatarCapsule();

    //角色移动
    public CAvatarMove moveMotion = new CAvatarMove();

    private bool m_isAwake = false;
    [HideInInspector]
    public bool mIsVisible = true;


    //角色动画
    public CAvatarAnimation animationMotion = new CAvatarAnimation();

    /// <summary>
    /// Materials gathered on the first ChangeBrightness call and reused by later calls.
    /// </summary>
    private List<Material> m_listMats;

	private void Awake()
    {
        // The guard makes later Awake calls do nothing, so wiring and Build happen once.
        if(!m_isAwake)
        {
            m_isAwake = true;
            avatar = gameObject;
            m_transform = transform;
            moveMotion.avatar = avatar;
            m_smr = avatar.GetComponent<SkinnedMeshRenderer>();
            // The Animation component must be assigned before Build, which otherwise leaves the
            // clip list empty.
            initAnimationMotion();
            animationMotion.Build(false);
            // OnAwake fills the name dictionary from the list Build made, so Play only finds clips
            // after this call.
            animationMotion.OnAwake();
            moveMotion.onAwake();
            moveMotion.animationMotion = animationMotion;
            // Without head or hook points, effects attach to the avatar's own transform.
            if(headTransform == null)
            {
                headTransform = m_transform;
            }
            if(hookTransform == null)
            {
                hookTransform = m_transform;
            }
        }
    }

    void OnMouseDown()
    {
        // Clicks on avatars with no uid, and on the local player's own avatar, are ignored.
        if (avatarUid != null && avatarUid != CAvatarManager.getInstance().GetMyself().m_uidAvatar)
        {
            COnClick.getInstance().SetClickAvatar(avatarUid);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        // Every trigger entry reports the other collider's tag as a JUMP_GLIDE event.
        CMonUIManager.getInstance().sendEvent("JUMP_GLIDE", null, collider.tag);
    }

    // Update is called once per frame
    private void Update()
    {
        //更新动画
        animationMotion.OnUpdate();
        //更新移动
        moveMotion.onUpdate();
    }

    public string avatarUid
    {
        get
        {
            return m_uidAvatar;
        }
        set
        {
            m_uidAvatar = value;
            moveMotion.uid = m_uidAvatar;
            animationMotion.uid = m_uidAvatar;
            // SetUid rewrites the uid on every clip unit, so clip events report the new avatar.
            animationMotion.SetUid();
        }
    }

    public string horseUid
    {
        get
        {
            return m_uidHorse;
        }
        set
        {
            m_uidHorse = value;
            // Movement and animation keep their own copies of the horse uid.
            moveMotion.hUid = m_uidHorse;
            animationMotion.hUid = m_uidHorse;
        }
    }

    public string wingUid
    {
        get
        {
            return m_uidWing;
        }
        set
        {
            m_uidWing = value;
        }
    }

    public string holyUid
    {
        get
        {
            return m_uidHoly;
        }
        set
        {
            m_uidHoly = value;
        }
    }

    public bool OnVisible
    {
        set
        {
            if(m_smr != null)
            {
                m_smr.enabled = value;
            }
            if(m_animation != null)
            {
                m_animation.enabled = value;
            }
            if(m_capsuleController != null)
            {
                m_capsuleController.enabled = value;
            } 
            // Unlike OnHideOrShow, this also disables the behaviour itself, so Update stops
            // running until it is enabled again.
            enabled = value;
        }
    }

    public bool OnHideOrShow
    {
        set
        {
            if (m_smr != null)
            {
                m_smr.enabled = value;
            }
            if (m_animation != null)
            {
                m_animation.enabled = value;
            }
            if (m_capsuleController != null)
            {
                m_capsuleController.enabled = value;
            }
        }
    }
    public void InitPartAssembleScript()
    {
        // Reuses an existing assembler component on the avatar and adds one only when none exists.
        m_partAssemble = avatar.GetComponent<CAvatarPartAssemble>();
        if (m_partAssemble == null)
            m_partAssemble = avatar.AddComponent<CAvatarPartAssemble>();
        m_partAssemble.SetAvatar(avatar);
    }
    private void initAnimationMotion()
    {
        m_animation = avatar.GetComponent<Animation>();
        if (m_animation != null)
        {
            animationMotion.AvatarAnimation = m_animation;
        }
    }
    //初始化碰撞体
    [DoNotToLua]
    public void InitCapsuleController(int cType)
    {
        // Only the first call creates a component; later calls return at once, whatever type they
        // ask for.
        if(m_capsuleController != null)
        {
            return;
        }
        // The cast maps 0 to a collider capsule and 1 to a CharacterController.
        avatarCapsule.capsuleType = (CAvatarCapsule.CapsuleType)cType;
        if(avatarCapsule.capsuleType == CAvatarCapsule.CapsuleType.ControllerCapsule)
        {
            //  采用移动控制器
            CharacterController charac = avatar.GetComponent<CharacterController>();
            if (charac == null)
            {
                charac = avatar.AddComponent<CharacterController>();
            }
            // Only the controller path gives movement a CharacterController to move the avatar
            // with.
            moveMotion.characterController = charac;
            m_capsuleController = charac;
        }
        else
        {
            //  采用罩子碰撞器
            m_capsuleController = avatar.AddComponent<CapsuleCollider>();
        }
    }
	
    public void SetAvatarCapsuleData(float c, float h, float r, float br)
    {
        // Only the vertical offset is settable; c = 0.8 gives a center of (0, 0.8, 0).
        avatarCapsule.center.Set(0, c, 0);
        avatarCapsule.height = h;
        avatarCapsule.radius = r;
        avatarCapsule.boundRadius = br;

        // Before InitCapsuleController the values are only stored, and that method does not apply
        // them, so this must be called after it for the sizes to take effect.
        if (m_capsuleController != null)
        {
            if (avatarCapsule.capsuleType == CAvatarCapsule.CapsuleType.ColliderCapsule)
            {
                // The cast relies on the component type chosen in InitCapsuleController matching
                // capsuleType.
                CapsuleCollider capsuleController = (CapsuleCollider)m_capsuleController;
                capsuleController.height = avatarCapsule.height;
                capsuleController.center = avatarCapsule.center;
                capsuleController.radius = avatarCapsule.radius;
            }
            else
            {
                CharacterController capsuleController = (CharacterController)m_capsuleController;
                capsuleController.height = avatarCapsule.height;
                capsuleController.center = avatarCapsule.center;
                capsuleController.radius = avatarCapsule.radius;
            }
        }
    }

    public void SetLayer(string pLayer)
    {
        gameObject.layer = LayerMask.NameToLayer(pLayer);
    }

    /// <summary>
    /// 设置死亡
    /// </summary>
    /// <param name="pIsDie"></param>
    public void SetDie(bool pIsDie, string pAttacker = null)
    {
        animationMotion.isDead = pIsDie;
        moveMotion.IsMoveStop = true;
    }
    /// <summary>
    ///  变色
    /// </summary>
    /// <param name="pColor"></param>
    /// <param name="pName"></param>
	public void ChangeColor(Color pColor, string pName)
	{
        // Reading materials gives the renderer its own material instances, so the tint affects
        // only this avatar. Only materials whose shader name matches exactly receive the new
        // _Color.
        SkinnedMeshRenderer[] childSmrs = avatar.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < childSmrs.Length; i++) 
		{
			for(int j = 0; j < childSmrs[i].materials.Length; j++)
            {
				if(childSmrs[i].materials[j].shader.name == pName)
				{		
					childSmrs[i].materials[j].SetColor("_Color", pColor);
				}
			}
		}
	}

    /// <summary>
    /// change the brightness of the monster
    /// </summary>
    /// <param name="pBright"></param>
    /// <param name="pShaderName"></param>
	public void ChangeBrightness(float pBright, string pShaderName)
	{
        // Materials are collected once, so renderers added to the avatar later are not included.
        if (m_listMats == null)
        {
            m_listMats = new List<Material>();
            SkinnedMeshRenderer[] childSmrs = avatar.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < childSmrs.Length; i++)
            {
                for (int j = 0; j < childSmrs[i].materials.Length; j++)
                {
                    m_listMats.Add(childSmrs[i].materials[j]);
                }
            }
        }
        for (int j = 0; j < m_listMats.Count; j++)
        {
            if (m_listMats[j].shader.name == pShaderName)
            {
                m_listMats[j].SetFloat("_FinalPower", pBright);
            }
        }
        // Values above 1 are a short flash: for example, ChangeBrightness(2, name) returns to 1
        // after 0.12 s. Restoring 1 does not schedule another revert, because 1 is not above 1.
        if (pBright > 1)
        {
            Invoke("CancleChangeBrightness", 0.12f);
        }
	}
	//改变材质自发光
	private void CancleChangeBrightness()
	{
        // The revert always targets this one shader name, whatever name the flash used.
        ChangeBrightness(1, "Game/MonsterShader");
	}

	public Transform GetMoveTransform()
	{
		return moveMotion.moveTransform;
	}

    public string GetCurAnimationName()
    {
        if (animationMotion.CurrentAnimation != null)
        {
            return animationMotion.CurrentAnimation.name;
        }
        // Returns an empty string when no clip has been played yet.
        return string.Empty;
    }

    public float GetEulerAngleY()
    {
        // While mounted, this reads the horse's transform, because moveTransform points there.
        return moveMotion.moveTransform.eulerAngles.y;
    }

    public float GetPositionY()
    {
        return moveMotion.moveTransform.position.y;
    }

    public void UpHorse(CAvatar pHorseCavatar)
    {
        // The horse is first moved to the rider's position and heading, then the rider is parented
        // to the mount point at zero local offset.
        pHorseCavatar.m_transform.position = m_transform.position;
        pHorseCavatar.m_transform.localEulerAngles = m_transform.localEulerAngles;
        m_transform.parent = pHorseCavatar.mountTransform;
        m_transform.localPosition = Vector3.zero;
        horseUid = pHorseCavatar.avatarUid;
		// From here on, movement drives the horse's transform instead of the rider's.
		moveMotion.moveTransform = pHorseCavatar.m_transform;
		// Only the local player takes over the horse's CharacterController.
		if(CAvatarManager.getInstance().GetMyself().avatarUid == avatarUid)
        {
        	moveMotion.characterController = pHorseCavatar.moveMotion.characterController;
        }
        moveMotion.InHorse = true;
    }

    public void DownHorse()
    {
        // The rider is placed where the horse stands before being unparented.
        m_transform.position = moveMotion.moveTransform.position;
        m_transform.parent = null;
        moveMotion.moveTransform = m_transform;
		if(CAvatarManager.getInstance().GetMyself().avatarUid == avatarUid)
        {
        	// The cast expects the capsule to have been created as a ControllerCapsule.
        	moveMotion.characterController = (CharacterController)m_capsuleController;
        }
        moveMotion.InHorse = false;
    }
}
