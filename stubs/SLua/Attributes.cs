// Stand-in for the SLua Lua-binding library: the attributes and the callback type that the
// generated bindings and the game's classes use.
using System;

namespace SLua
{
    public class CustomLuaClassAttribute : Attribute
    {
    }

    public class DoNotToLuaAttribute : Attribute
    {
    }

    /// <summary>Marks a method that native Lua calls back.</summary>
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type t)
        {
        }
    }

    /// <summary>A C# function called from Lua; it returns the number of values it pushed.</summary>
    public delegate int LuaCSFunction(IntPtr l);
}

namespace LuaInterface
{
    /// <summary>SLua's native-call namespace; nothing in it is called.</summary>
    public static class LuaDLL
    {
    }
}
