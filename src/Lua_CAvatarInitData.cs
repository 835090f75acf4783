/*
 * Makes CAvatarInitData, a plain data holder, readable and writable from Lua via SLua. A
 * constructor callback creates an instance, and each of the nine fields gets a getter and setter
 * pair. Getters push the success flag and then the field value, for two results. Setters read the
 * new value from stack slot 2, assign it and push only the flag, for one result. reg ties each
 * pair to a Lua property name and installs the constructor, so Lua code can build the object and
 * fill fields such as asset path, type and position.
 */
using System;
using SLua;
using Object = UnityEngine.Object;
public class Lua_CAvatarInitData : LuaObject {
	public Lua_CAvatarInitData() {}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int constructor(IntPtr l) {
		try {
			CAvatarInitData o;
			o=new CAvatarInitData();
			pushValue(l,true);
			pushValue(l,o);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_uid(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.uid);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_uid(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			System.String v;
			// checkType converts the Lua value at slot 2 to a string. A value of the wrong type
			// throws before the assignment, so the field keeps its old value and Lua receives an
			// error.
			checkType(l,2,out v);
			self.uid=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isMyself(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isMyself);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isMyself(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			System.Boolean v;
			// The new value must convert to a C# boolean through checkType, or the catch below
			// reports the failure to Lua.
			checkType(l,2,out v);
			self.isMyself=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_assetName(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.assetName);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_assetName(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			System.String v;
			checkType(l,2,out v);
			self.assetName=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_assetPath(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.assetPath);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_assetPath(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			System.String v;
			checkType(l,2,out v);
			self.assetPath=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_avaType(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.avaType);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_avaType(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			System.Int32 v;
			// avaType is stored as Int32, so a Lua number is converted to an integer by checkType
			// before the assignment.
			checkType(l,2,out v);
			self.avaType=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isUI(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isUI);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isUI(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			self.isUI=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_posX(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.posX);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_posX(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			System.Int32 v;
			// posX and posZ are both Int32, so positions written from Lua are held as whole
			// numbers rather than floats.
			checkType(l,2,out v);
			self.posX=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_posZ(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.posZ);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_posZ(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			System.Int32 v;
			checkType(l,2,out v);
			self.posZ=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isInitCapsule(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isInitCapsule);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isInitCapsule(IntPtr l) {
		try {
			CAvatarInitData self=(CAvatarInitData)checkSelf(l);
			// isInitCapsule is stored as Int32, not Boolean, so Lua must pass a number here rather
			// than true or false.
			System.Int32 v;
			checkType(l,2,out v);
			self.isInitCapsule=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	static public void reg(IntPtr l) {
		getTypeTable(l,"CAvatarInitData");
		// Each string is the property name Lua scripts use, paired with its getter and setter. The
		// final true registers it as an instance property, read through an object rather than the
		// type table.
		addMember(l,"uid",get_uid,set_uid,true);
		addMember(l,"isMyself",get_isMyself,set_isMyself,true);
		addMember(l,"assetName",get_assetName,set_assetName,true);
		addMember(l,"assetPath",get_assetPath,set_assetPath,true);
		addMember(l,"avaType",get_avaType,set_avaType,true);
		addMember(l,"isUI",get_isUI,set_isUI,true);
		addMember(l,"posX",get_posX,set_posX,true);
		addMember(l,"posZ",get_posZ,set_posZ,true);
		addMember(l,"isInitCapsule",get_isInitCapsule,set_isInitCapsule,true);
		// Supplying the constructor lets Lua create new CAvatarInitData objects. No parent type is
		// given, so only the nine properties above are reachable from Lua.
		createTypeMetatable(l,constructor, typeof(CAvatarInitData));
	}
}
