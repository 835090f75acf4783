/*
 * Answers PhoneInfo's device queries from Unity's SystemInfo, Screen and Application values and,
 * for the IP address, from a DNS lookup of the host's own name. GetDeviceID and GetUuid return the
 * same identifier, and the user name is the only state, kept in memory until SetUserName replaces
 * it.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

// Device facts as the engine reports them; what the engine cannot know answers an empty string.
public class PhoneInfoAndroid : PhoneInfo
{
    private string m_userName = string.Empty;

    public override string GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public override string GetModel()
    {
        return SystemInfo.deviceModel;
    }

    public override string GetNetworkCode()
    {
        return string.Empty;
    }

    public override string GetNetworkType()
    {
        // Local-area reachability, which covers Wi-Fi and cable, reports "WIFI", carrier data
        // reports "MOBILE", and NotReachable falls to "NONE".
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return "WIFI";
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return "MOBILE";
            default:
                return "NONE";
        }
    }

    public override string GetResolution()
    {
        // Width then height in pixels, so a 1920 by 1080 screen gives "1920*1080".
        return Screen.width + "*" + Screen.height;
    }

    public override string GetOS()
    {
        return SystemInfo.operatingSystem;
    }

    // Megabytes.
    public override string GetTotalMemory()
    {
        return SystemInfo.systemMemorySize.ToString();
    }

    // Free megabytes on the disk that holds persistentDataPath.
    public override string GetAvailMemory()
    {
        string root = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
        // Shifting right by 20 divides the byte count by 1,048,576 and drops the rest:
        // 5,000,000,000 bytes give "4768".
        return (new DriveInfo(root).AvailableFreeSpace >> 20).ToString();
    }

    public override string GetProvidersName()
    {
        return string.Empty;
    }

    public override void SetUserName(string name)
    {
        m_userName = name;
    }

    public override string GetUserName()
    {
        return m_userName;
    }

    public override string GetReferer()
    {
        return string.Empty;
    }

    public override string GetAdParam()
    {
        return string.Empty;
    }

    public override string GetPayWay()
    {
        return string.Empty;
    }

    // The host's first IPv4 address that is not loopback, else an empty string.
    public override string GetAddressIP()
    {
        // Only a SocketException from the lookup is caught and falls through to the empty result;
        // other exceptions reach the caller.
        try
        {
            foreach (IPAddress ip in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(ip))
                {
                    return ip.ToString();
                }
            }
        }
        catch (SocketException)
        {
        }
        return string.Empty;
    }

    public override string GetUuid()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public override string GetCpuName()
    {
        return SystemInfo.processorType;
    }

    public override string GetIDFA()
    {
        return string.Empty;
    }
}
