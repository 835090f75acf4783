/*
 * Holds one asset request: its id, path, name and extension, clone and unload flags, a caller
 * parameter, the loaded object and the callback. It also carries a load type that is either the
 * common value 0 or the value 1 held in loadType_sce.
 */
using UnityEngine;


public class CAssetInfo
{
	public int id;
	public short loadType;				// 0:普通type,1:ScriptableObject type
	public string path;
	public string name;
	public string extension;
	public bool isClone;
	public bool isUnload;
	public object param;
	public Object data;
	public EVENT_ELEMENT eventCall;
	
	private static short loadType_com;
	public CAssetInfo()
	{
		loadType = loadType_com;
	}
	private static short loadType_sce = 1;
	public void setTypeSce()
	{
		loadType = loadType_sce;
	}
	public bool isTypeCom()
	{
		return loadType == loadType_com;
	}
	public bool isTypeSce()
	{
		return loadType == loadType_sce;
	}
	/// <summary>
	/// A type of zero or more is stored as given. A negative type picks by name instead: "sceHall"
	/// gets 1, while "hall" or the empty default name gets 0.
	/// </summary>
	public void SetLoadType(short type,string aName = "")
	{
		if (type >= 0)
		{
			loadType = type;
		}
		else
		{
			if(aName.IndexOf("sce") == 0)
				setTypeSce();
			else
				loadType = loadType_com;
		}
	}
	/// <summary>
	/// Clears only the loaded object; the path, type and callback stay set.
	/// </summary>
	public void Reset()
	{
		data = null;
	}
}
