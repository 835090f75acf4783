/*
 * Plain data holder, exposed to Lua, for one part of an avatar: which part it is, which asset and
 * folder supply it, and, for weapons, a tint color and threshold.
 */
using System;
using UnityEngine;
using SLua;
using Object = UnityEngine.Object;

[CustomLuaClass]
public class CAvatarPartData
{
    public string avatarID;                                            // 角色名
    public string part;                                                // 部件类型
    public string partAssetName;                                       // 数据名
    public string partFolderName;                                      // 数据所在的文件夹
    public bool isWeapon;                                              // 是否是武器
    public Color weaponColor = Color.white;                            // 武器颜色
    public float weaponPower = 1.12f;                                  // 武器颜色阀值

    public CAvatarPartData()
    {

    }

    /// <summary>
    /// Fills only the three part fields; avatarID and the weapon settings keep their values.
    /// </summary>
    public void SetData(string pPart,string pPartAssetName,string pPartFolderName)
    {
        part = pPart;
        partAssetName = pPartAssetName;
        partFolderName = pPartFolderName;
    }
    /// <summary>
    /// Marks the part as a weapon; nothing in this class clears isWeapon again, so a reused
    /// instance stays a weapon.
    /// </summary>
    public void SetWeaponColor(Color pColor, float pPower)
    {
        isWeapon = true;
        weaponColor = pColor;
        weaponPower = pPower;
    }
}
