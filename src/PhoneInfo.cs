using UnityEngine;
using SLua;
using System.Security.Cryptography;

/// <summary>
/// CustomLuaClass lets SLua bind this class for Lua scripts, so renaming or removing a member
/// breaks the scripts that call it until the bindings are regenerated.
/// </summary>
[CustomLuaClass]
public abstract class PhoneInfo {
    /// <summary>
    ///   获得设备ID
    /// </summary>
    public abstract string GetDeviceID();
    /// <summary>
    ///   获得设备型号
    /// </summary>
    public abstract string GetModel();
    /// <summary>
    ///   获得IMSI码
    /// </summary>
    public abstract string GetNetworkCode();
    /// <summary>
    ///   获得当前连接网络
    /// </summary>
    public abstract string GetNetworkType();
    /// <summary>
    ///   获得当前分辨率
    /// </summary>
    public abstract string GetResolution();
    /// <summary>
    ///   获得操作系统及版本
    /// </summary>
    public abstract string GetOS();
    /// <summary>
    ///   获得总内存量
    /// </summary>
    public abstract string GetTotalMemory();
    /// <summary>
    ///   获得可用磁盘量
    /// </summary>
    public abstract string GetAvailMemory();
    /// <summary>
    ///   获得手机网络运营公司
    /// </summary>
    public abstract string GetProvidersName();
    /// <summary>
    ///   设置渠道名称
    /// </summary>
    public abstract void SetUserName(string name);
    /// <summary>
    ///   获得渠道名称
    /// </summary>
    public abstract string GetUserName();
    /// <summary>
    ///   获得渠道referer
    /// </summary>
    public abstract string GetReferer();
    /// <summary>
    ///   获得渠道ag_param
    /// </summary>
    public abstract string GetAdParam();
    /// <summary>
    ///   获得支付方式
    /// </summary>
    public abstract string GetPayWay();
    /// <summary>
    ///   获得手机IP
    /// </summary>
    public abstract string GetAddressIP();
    /// <summary>
    ///   获得UUID
    /// </summary>
    public abstract string GetUuid();
    /// <summary>
    ///   CPU型号
    /// </summary>
    public abstract string GetCpuName();

	public abstract string GetIDFA();

    /// <summary>
    /// Only Instance assigns this and nothing resets it, so the first object lives for the rest of
    /// the process.
    /// </summary>
    private static PhoneInfo _instance;

    /// <summary>
    ///   获取系统对象
    /// </summary>
    public static PhoneInfo Instance {
        get {
            // Created on first access, then reused, so every caller, Lua included, shares one
            // object.
            if (_instance == null) {
                // This always creates PhoneInfoAndroid, whatever the platform.
                _instance = new PhoneInfoAndroid();
            }
            return _instance;
        }
    }
}
