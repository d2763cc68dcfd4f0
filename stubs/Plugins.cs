// Stand-ins for the device's plug-ins and services that can't be had here. Each prints what it is asked to do.
using System;
using UnityEngine;

// Stand-in for the game's Android plug-in (PluginSupport) on the device. The host sets Activity and Model.
public class PluginSupport
{
    public static string Activity = "BalanceActivity";
    public static string Model = "";
    public static bool gcmSilenced;
    static string gcmRegId;

    public static string GetActivityName() { return Application.platform == RuntimePlatform.Android ? Activity : ""; }
    public static string ModelString() { return Model; }
    public static string VersionString() { return "Ver.1.0"; }
    public static void SendMail() { Player.Print("send mail: recommend to a friend"); }

    // On Android, the device's push registration token: made once.
    public static string GetGcmRegId()
    {
        if (Application.platform != RuntimePlatform.Android) return null;
        return gcmRegId ??= "gcm-" + Guid.NewGuid().ToString("N");
    }

    public static void SetGcmSilenced(bool silenced)
    {
        gcmSilenced = silenced;
        Player.Print("gcm silenced: " + silenced);
    }
}

// Stand-in for the ad service's banner.
public class AdBannerObserver
{
    public static void Initialize() { Player.Print("ad banner: shown"); }
    public static void Resume() { Player.Print("ad banner: resumed"); }
    public static void Suspend() { Player.Print("ad banner: suspended"); }
}

// Stand-in for iOS Game Center: never signed in.
public class GameCenter
{
    public static int GetHighScore() { return -1; }
    public static void ReportScore(int score, bool pirated) { Player.Print("game center: score " + score); }
    public static bool IsAuthenticated() { return false; }
    public static void ShowLeaderboard() { Player.Print("game center: leaderboard"); }
}

// Stand-in for the device's share sheet.
public class SocialConnector
{
    public static void Share(string text, string url, string imagePath)
    {
        Player.Print("share: " + (text + " " + url).Trim() + " image: " + imagePath);
    }
}
