// Stand-in for the SLua Lua-binding library: LuaObject, the base of the generated Lua_* bindings.
// The Lua work is handed on to KeraLua (Lua 5.4).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;

namespace SLua
{
    /// <summary>
    /// Binding helpers as SLua's generated code calls them. A C# object goes to Lua as a userdata
    /// holding a handle into m_objects (freed by __gc) with its type's metatable. Generated functions
    /// push true and then their results, or error() pushes false and the message; the Lua wrapper
    /// made by addMember strips the status or raises the error.
    /// </summary>
    public class LuaObject
    {
        private static Dictionary<int, object> m_objects = new Dictionary<int, object>();
        private static int m_nextId;
        // Delegates handed to native Lua, kept so the GC does not collect them.
        private static List<KeraLua.LuaFunction> m_keep = new List<KeraLua.LuaFunction>();
        private static KeraLua.LuaFunction m_gc = Gc;
        private static KeraLua.LuaFunction m_log = Log;

        // The type machinery, kept in the registry as "slua": newtype/add/finish and mt (metatables by C# type name).
        private const string Helpers = @"
local gc, log = ...
local H, M = {}, {}
H.mt = M
print = function(...)
    local t = table.pack(...)
    for i = 1, t.n do t[i] = tostring(t[i]) end
    log(table.concat(t, '\t'))
end
local function ret(ok, ...)
    if ok then return ... end
    error((...), 2)
end
local function wrap(f) return function(...) return ret(f(...)) end end
M['System.Object'] = {__gc = gc, __index = function() end,
    __newindex = function(o, k) error('no member ' .. tostring(k) .. ' in ' .. tostring(o), 2) end}
function H.newtype(name) return {name = name, static = {}, methods = {}, get = {}, set = {}} end
function H.add(d, kind, name, f) d[kind][name] = f and wrap(f) end
function H.finish(d, ctor, tname, bname)
    local base = M[bname] or M['System.Object']
    M[tname] = {__gc = gc, __name = d.name,
        __index = function(o, k)
            local m = d.methods[k]
            if m then return m end
            local g = d.get[k]
            if g then return g(o) end
            return base.__index(o, k)
        end,
        __newindex = function(o, k, v)
            local s = d.set[k]
            if s then return s(o, v) end
            return base.__newindex(o, k, v)
        end}
    _G[d.name] = setmetatable(d.static, {__call = ctor and wrap(ctor)})
end
return H";

        /// <summary>Sets up the type machinery and Lua's print (to Debug.Log) in a new state.</summary>
        internal static void init(Lua L)
        {
            L.LoadString(Helpers, "slua");
            L.PushCFunction(m_gc);
            L.PushCFunction(m_log);
            L.Call(2, 1);
            L.SetField((int)LuaRegistry.Index, "slua");
        }

        private static int Gc(IntPtr l)
        {
            m_objects.Remove(Marshal.ReadInt32(Lua.FromIntPtr(l).ToUserData(1)));
            return 0;
        }

        private static int Log(IntPtr l)
        {
            UnityEngine.Debug.Log(Lua.FromIntPtr(l).ToString(1, false));
            return 0;
        }

        // Calls helper `name` with the nargs values on top of the stack.
        private static void helper(Lua L, string name, int nargs, int nresults)
        {
            L.GetField(LuaRegistry.Index, "slua");
            L.GetField(-1, name);
            L.Remove(-2);
            L.Insert(-nargs - 1);
            L.Call(nargs, nresults);
        }

        private static void pushFunction(Lua L, LuaCSFunction func)
        {
            if (func == null)
            {
                L.PushNil();
                return;
            }
            KeraLua.LuaFunction f = new KeraLua.LuaFunction(func);
            m_keep.Add(f);
            L.PushCFunction(f);
        }

        /// <summary>Starts a type's binding: leaves its definition on the stack for addMember.</summary>
        public static void getTypeTable(IntPtr l, string t)
        {
            Lua L = Lua.FromIntPtr(l);
            L.PushString(t);
            helper(L, "newtype", 1, 1);
        }

        /// <summary>A method named after the function; a name ending in "_s" is static, without the suffix.</summary>
        public static void addMember(IntPtr l, LuaCSFunction func)
        {
            string name = func.Method.Name;
            bool isStatic = name.EndsWith("_s");
            add(l, isStatic ? "static" : "methods", isStatic ? name.Substring(0, name.Length - 2) : name, func);
        }

        /// <summary>A property: reading obj.name calls get, writing it calls set.</summary>
        public static void addMember(IntPtr l, string name, LuaCSFunction get, LuaCSFunction set, bool isInstance)
        {
            add(l, "get", name, get);
            add(l, "set", name, set);
        }

        private static void add(IntPtr l, string kind, string name, LuaCSFunction func)
        {
            Lua L = Lua.FromIntPtr(l);
            L.PushCopy(-1);
            L.PushString(kind);
            L.PushString(name);
            pushFunction(L, func);
            helper(L, "add", 4, 0);
        }

        /// <summary>
        /// Ends the binding: the type table becomes a global named after the type, callable when a
        /// constructor is given; objects of the type (or derived ones) get its metatable.
        /// </summary>
        public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self, Type parent = null)
        {
            Lua L = Lua.FromIntPtr(l);
            pushFunction(L, con);
            L.PushString(self.FullName);
            L.PushString(parent == null ? null : parent.FullName);
            helper(L, "finish", 4, 0);
        }

        public static object checkSelf(IntPtr l)
        {
            object o;
            checkType(l, 1, out o);
            return o;
        }

        /// <summary>The value at p as a C# object: null, bool, long, double, string or a pushed object.</summary>
        public static object checkVar(IntPtr l, int p)
        {
            Lua L = Lua.FromIntPtr(l);
            switch (L.Type(p))
            {
                case LuaType.Boolean:
                    return L.ToBoolean(p);
                case LuaType.Number:
                    return L.IsInteger(p) ? (object)L.ToInteger(p) : L.ToNumber(p);
                case LuaType.String:
                    return L.ToString(p, false);
                case LuaType.UserData:
                    object o;
                    m_objects.TryGetValue(Marshal.ReadInt32(L.ToUserData(p)), out o);
                    return o;
                default:
                    return null;
            }
        }

        private static void expect(IntPtr l, int p, bool ok, string expected)
        {
            if (!ok)
            {
                throw new Exception(string.Format("{0} expected at argument {1}, got {2}", expected, p, Lua.FromIntPtr(l).TypeName(p)));
            }
        }

        public static bool checkType(IntPtr l, int p, out string v)
        {
            LuaType t = Lua.FromIntPtr(l).Type(p);
            expect(l, p, t == LuaType.String || t == LuaType.Nil, "string");
            v = (string)checkVar(l, p);
            return true;
        }

        public static bool checkType(IntPtr l, int p, out bool v)
        {
            expect(l, p, Lua.FromIntPtr(l).Type(p) == LuaType.Boolean, "boolean");
            v = (bool)checkVar(l, p);
            return true;
        }

        public static bool checkType(IntPtr l, int p, out int v)
        {
            Lua L = Lua.FromIntPtr(l);
            long? n = L.Type(p) == LuaType.Number ? L.ToIntegerX(p) : null;
            expect(l, p, n != null, "integer");
            v = checked((int)n.Value);
            return true;
        }

        /// <summary>A pushed object of type T (GameObject and the like); nil gives null, except for self.</summary>
        public static bool checkType<T>(IntPtr l, int p, out T v) where T : class
        {
            v = checkVar(l, p) as T;
            expect(l, p, v != null || (p > 1 && Lua.FromIntPtr(l).Type(p) == LuaType.Nil), typeof(T).Name);
            return true;
        }

        public static void pushValue(IntPtr l, bool b)
        {
            Lua.FromIntPtr(l).PushBoolean(b);
        }

        public static void pushValue(IntPtr l, string s)
        {
            Lua.FromIntPtr(l).PushString(s);
        }

        public static void pushValue(IntPtr l, int i)
        {
            Lua.FromIntPtr(l).PushInteger(i);
        }

        /// <summary>An engine object; a destroyed one (== null) pushes nil.</summary>
        public static void pushValue(IntPtr l, UnityEngine.Object o)
        {
            pushValue(l, o == null ? null : (object)o);
        }

        /// <summary>
        /// null as nil, bools, numbers and strings as Lua values, an array as a Lua table of its
        /// items from 1, anything else as userdata.
        /// </summary>
        public static void pushValue(IntPtr l, object o)
        {
            Lua L = Lua.FromIntPtr(l);
            if (o == null)
            {
                L.PushNil();
                return;
            }
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.Boolean:
                    L.PushBoolean((bool)o);
                    return;
                case TypeCode.String:
                    L.PushString((string)o);
                    return;
                case TypeCode.Single:
                case TypeCode.Double:
                    L.PushNumber(Convert.ToDouble(o));
                    return;
                case TypeCode.Object:
                    Array items = o as Array;
                    if (items == null)
                    {
                        break;
                    }
                    L.CreateTable(items.Length, 0);
                    for (int i = 0; i < items.Length; i++)
                    {
                        pushValue(l, items.GetValue(i));
                        L.RawSetInteger(-2, i + 1);
                    }
                    return;
                default:
                    L.PushInteger(Convert.ToInt64(o));
                    return;
            }
            int id = ++m_nextId;
            m_objects[id] = o;
            Marshal.WriteInt32(L.NewUserData(sizeof(int)), id);
            L.GetField(LuaRegistry.Index, "slua");
            L.GetField(-1, "mt");
            for (Type t = o.GetType(); L.GetField(-1, t.FullName) != LuaType.Table; t = t.BaseType)
            {
                L.Pop(1);
            }
            L.SetMetaTable(-4);
            L.Pop(2);
        }

        /// <summary>Reports a failure: pushes false and the message, which the Lua wrapper raises as an error.</summary>
        public static int error(IntPtr l, Exception e)
        {
            Lua L = Lua.FromIntPtr(l);
            L.PushBoolean(false);
            L.PushString(e.Message);
            return 2;
        }
    }
}
