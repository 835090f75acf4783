/*
 * Exposes the CAvatarHeadUIManager component to Lua through SLua, with one static callback per
 * method plus a reg routine that builds the Lua type table. Each instance callback takes the
 * object from the first Lua stack slot and any argument from the second, calls the C# method, then
 * pushes true followed by any result, so Lua sees a success flag before the return values. An
 * exception is turned into a Lua error instead. reg must run during binding setup before Lua
 * scripts can use the type.
 */
using System;
using SLua;
using Object = UnityEngine.Object;
public class Lua_CAvatarHeadUIManager : LuaObject {
	public Lua_CAvatarHeadUIManager() {}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ClearAll(IntPtr l) {
		try {
			CAvatarHeadUIManager self=(CAvatarHeadUIManager)checkSelf(l);
			self.ClearAll();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int AddHeadUIClone(IntPtr l) {
		try {
			CAvatarHeadUIManager self=(CAvatarHeadUIManager)checkSelf(l);
			UnityEngine.GameObject a1;
			checkType(l,2,out a1);
			self.AddHeadUIClone(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int AddHeadUI(IntPtr l) {
		try {
			CAvatarHeadUIManager self=(CAvatarHeadUIManager)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			self.AddHeadUI(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int CheckUI(IntPtr l) {
		try {
			CAvatarHeadUIManager self=(CAvatarHeadUIManager)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			// Two values are returned here: the success flag, then the boolean answer from
			// CheckUI.
			System.Boolean b = self.CheckUI(a1);
			pushValue(l,true);
			pushValue(l,b);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int GetUIComp(IntPtr l) {
		try {
			CAvatarHeadUIManager self=(CAvatarHeadUIManager)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			CAvatarHead ret=self.GetUIComp(a1);
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int GetInstance_s(IntPtr l) {
		try {
			CAvatarHeadUIManager ret=CAvatarHeadUIManager.GetInstance();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	static public void reg(IntPtr l) {
		getTypeTable(l,"CAvatarHeadUIManager");
		addMember(l,ClearAll);
		addMember(l,AddHeadUIClone);
		addMember(l,AddHeadUI);
		addMember(l,CheckUI);
		addMember(l,GetUIComp);
		addMember(l,GetInstance_s);
		// A null constructor means Lua cannot create this component itself and must obtain it, for
		// example through GetInstance. MonoBehaviour is given as the parent type so inherited
		// members resolve through the base metatable.
		createTypeMetatable(l,null, typeof(CAvatarHeadUIManager),typeof(UnityEngine.MonoBehaviour));
	}
}
