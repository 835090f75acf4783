using System.IO;
using UnityEngine;
using SLua;

/// <summary>
/// Owns the SLua state: starts it with the bindings, runs the main Lua script, calls global Lua
/// functions by their dotted names and ticks the Lua timers each frame.
/// </summary>
public class CLuaManager
{
    private static CLuaManager m_instance;
    private LuaSvr m_luaSvr;

    public static CLuaManager getInstance()
    {
        if (m_instance == null)
        {
            m_instance = new CLuaManager();
        }
        return m_instance;
    }

    /// <summary>
    /// Starts a new Lua state and runs name.lua: the downloaded copy in GlobalPath.targetLuaPath
    /// when there is one, else the bundled one under StreamingAssets/lua.
    /// </summary>
    public void InitLua(string name)
    {
        m_luaSvr = new LuaSvr();
        string file = name + ".lua";
        string path = Path.Combine(GlobalPath.targetLuaPath, file);
        if (!File.Exists(path))
        {
            path = Path.Combine(Path.Combine(Application.streamingAssetsPath, "lua"), file);
        }
        LuaSvr.mainState.doFile(path);
    }

    public void OnUpdate()
    {
        LuaTimer.tick(Time.deltaTime);
    }

    public object CallLuaFunc(string name, object arg)
    {
        return CallFunction(name, arg);
    }

    /// <summary>
    /// Calls a global Lua function such as "voice_mgr.OnInitSucc" with the arguments and returns
    /// its result (null, a value, or object[] for several); a missing function is logged.
    /// </summary>
    public object CallFunction(string name, params object[] args)
    {
        LuaFunction func = m_luaSvr == null ? null : LuaSvr.mainState.getFunction(name);
        if (func == null)
        {
            DB.LogError("Lua function not found: " + name);
            return null;
        }
        using (func)
        {
            return func.call(args);
        }
    }
}
