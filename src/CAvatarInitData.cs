/*
 * Holds the values used to set up one avatar: uid, asset, type, ground position and capsule
 * option.
 */
using UnityEngine;
using SLua;
[CustomLuaClass]
public class CAvatarInitData {
    public string uid;
    public bool isMyself;
    public string assetName;
    public string assetPath;
    public int avaType;//: 类型
    public bool isUI;
    public int posX;
    public int posZ;
    public int isInitCapsule = -1;
    
};
