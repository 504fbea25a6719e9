using System;

/// <summary>Build settings and the app-wide state of the current network and hardware.</summary>
public static class App
{
    public static bool showDebugView = false;
    public static bool isVALLATRODevice = true;

    public static HardwardType hardware;
    public static string currentWifiName;
    public static string preWifiName;

    /// <summary>A JieLi drone's network starts with "JL", in any case.</summary>
    public static bool isJLWifi(string ssid)
    {
        return !string.IsNullOrEmpty(ssid) && ssid.StartsWith("JL", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>A Realtek drone's network contains "ipcam", in any case.</summary>
    public static bool isRealtekWifi(string ssid)
    {
        return !string.IsNullOrEmpty(ssid) && ssid.ToLower().Contains("ipcam");
    }

    public static bool isJL1080Wifi(string ssid)
    {
        return isJLWifi(ssid) && ssid.Contains("1080");
    }
}
