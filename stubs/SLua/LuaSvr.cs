// Stand-in for the SLua Lua-binding library: the Lua server, its state and Lua function handles.
// The Lua work is handed on to KeraLua (Lua 5.4).
using System;
using System.Reflection;
using System.Text;
using KeraLua;

namespace SLua
{
    /// <summary>
    /// Starts a Lua state (mainState) and registers every generated binding: the static reg(IntPtr)
    /// of each Lua_* class deriving from LuaObject in the loaded assemblies. A new server closes the
    /// previous state and drops its timers.
    /// </summary>
    public class LuaSvr
    {
        public static LuaState mainState;

        public LuaSvr()
        {
            if (mainState != null)
            {
                mainState.Close();
            }
            LuaTimer.reset();
            mainState = new LuaState();
            LuaObject.init(mainState.lua);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.IsDynamic ? new Type[0] : a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    MethodInfo reg = t != null && t.Name.StartsWith("Lua_") && t.IsSubclassOf(typeof(LuaObject)) ? t.GetMethod("reg", new[] { typeof(IntPtr) }) : null;
                    if (reg != null && reg.IsStatic)
                    {
                        reg.Invoke(null, new object[] { mainState.L });
                    }
                }
            }
        }
    }

    /// <summary>
    /// A Lua state with the standard libraries. doString/doFile/call return nothing as null, one
    /// result as its value (see LuaObject.checkVar) and several as object[]; a Lua error is logged
    /// with Debug.LogError and gives null.
    /// </summary>
    public class LuaState
    {
        public IntPtr L;
        internal Lua lua;

        public LuaState()
        {
            lua = new Lua();
            lua.Encoding = Encoding.UTF8;
            L = lua.Handle;
        }

        public object doString(string str)
        {
            int top = lua.GetTop();
            return run(lua.LoadString(str, "chunk"), 0, top);
        }

        public object doFile(string fn)
        {
            int top = lua.GetTop();
            return run(lua.LoadFile(fn), 0, top);
        }

        /// <summary>The function at a dotted global path ("voice_mgr.OnInitSucc"), or null.</summary>
        public LuaFunction getFunction(string key)
        {
            int top = lua.GetTop();
            lua.PushGlobalTable();
            foreach (string part in key.Split('.'))
            {
                if (lua.Type(-1) != LuaType.Table)
                {
                    lua.SetTop(top);
                    return null;
                }
                lua.PushString(part);
                lua.RawGet(-2);
                lua.Remove(-2);
            }
            LuaFunction f = lua.Type(-1) == LuaType.Function ? new LuaFunction(this, lua.Ref(LuaRegistry.Index)) : null;
            lua.SetTop(top);
            return f;
        }

        // Calls the loaded chunk or function with nargs arguments above it, if loading went well.
        internal object run(LuaStatus loaded, int nargs, int top)
        {
            if (loaded == LuaStatus.OK && lua.PCall(nargs, -1, 0) == LuaStatus.OK)
            {
                int n = lua.GetTop() - top;
                object[] ret = new object[n];
                for (int i = 0; i < n; i++)
                {
                    ret[i] = LuaObject.checkVar(L, top + 1 + i);
                }
                lua.SetTop(top);
                return n == 0 ? null : n == 1 ? ret[0] : ret;
            }
            UnityEngine.Debug.LogError(lua.ToString(-1, false));
            lua.SetTop(top);
            return null;
        }

        public void Close()
        {
            lua.Close();
        }
    }

    /// <summary>A Lua function held in the registry until Dispose.</summary>
    public class LuaFunction : IDisposable
    {
        private LuaState m_state;
        private int m_ref;

        internal LuaFunction(LuaState state, int reference)
        {
            m_state = state;
            m_ref = reference;
        }

        public object call(params object[] args)
        {
            Lua lua = m_state.lua;
            int top = lua.GetTop();
            lua.RawGetInteger(LuaRegistry.Index, m_ref);
            args = args ?? new object[0];
            foreach (object a in args)
            {
                LuaObject.pushValue(m_state.L, a);
            }
            return m_state.run(LuaStatus.OK, args.Length, top);
        }

        public void Dispose()
        {
            m_state.lua.Unref(LuaRegistry.Index, m_ref);
        }
    }
}
