// The host's part: the device that the game runs on (from the options), the two scenes, and the stand-in
// engine's player started on "StartMenu" with the user's commands on stdin.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // UTF-8 on both streams, so non-ASCII button texts can be printed and typed back in click
        // commands.
        Console.OutputEncoding = Encoding.UTF8;
        Console.InputEncoding = Encoding.UTF8;
        try
        {
            // Unknown options, missing values and names that Enum.Parse rejects all throw
            // ArgumentException here. A null value gives ArgumentNullException, which is a
            // subclass, so it is caught as well.
            Start(args);
        }
        catch (ArgumentException e)
        {
            Console.Error.WriteLine(e.Message);
            Console.Error.WriteLine("options: --platform Android|IPhonePlayer|LinuxPlayer --activity NAME --model NAME --language English|Japanese|Korean --data DIR --api URL --debug-window");
            // Exit code 2, and the player never runs when the options can't be used.
            return 2;
        }
        Player.Run(Console.In);
        return 0;
    }

    // Sets the device from the options and starts the player on the start menu.
    public static void Start(params string[] args)
    {
        var platform = RuntimePlatform.Android;
        var language = SystemLanguage.English;
        string activity = "BalanceActivity", model = "", api = "http://127.0.0.1:8099/api/v1/";
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "KinokoBalance");
        bool debugWindow = false;
        for (int i = 0; i < args.Length; i++)
        {
            // This is the next argument, or null after the last one. A following option is taken
            // as the value too, so "--model --debug-window" sets the model to "--debug-window".
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--platform": platform = Enum.Parse<RuntimePlatform>(value); i++; break;
                case "--language": language = Enum.Parse<SystemLanguage>(value); i++; break;
                case "--activity": activity = value; i++; break;
                case "--model": model = value; i++; break;
                case "--data": data = value; i++; break;
                case "--api": api = value; i++; break;
                case "--debug-window": debugWindow = true; break;
                default: throw new ArgumentException("unknown option: " + args[i]);
            }
            // Only a value option in last place gets here with i equal to the length. For
            // ["--data"], i goes from 0 to 1 and the check throws. With --debug-window last, i
            // stays at 0 and nothing is thrown.
            if (value == null && i == args.Length) throw new ArgumentException("missing value: " + args[i - 1]);
        }
        Application.platform = platform;
        Application.systemLanguage = language;
        // A relative --data directory becomes absolute against the current directory.
        Application.persistentDataPath = Path.GetFullPath(data);
        PluginSupport.Activity = activity;
        PluginSupport.Model = model;
        StartMenuGui.API_URL = api;
        StartMenuGui.bEnableDebugWindow = debugWindow;
        // && binds tighter than ||, so this is TV for either model name, or for Android with that
        // activity. With --platform LinuxPlayer --activity ValviliaActivity the screen stays
        // 640x960 portrait.
        bool tv = model == "SMARTTVBOX" || model == "SmartTVStick" || platform == RuntimePlatform.Android && activity == "ValviliaActivity";
        Screen.width = tv ? 1280 : 640;
        Screen.height = tv ? 720 : 960;
        // Scenes must be registered before Player.Start, which builds StartMenu from them and
        // loads the player prefs from the persistentDataPath set above.
        Scenes.Register();
        Player.Start("StartMenu");
    }
}
