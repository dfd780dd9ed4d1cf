// The host: plays Unity's part for the game's scripts. It registers the scene builders, starts the game at its
// splash scene, steps frames and reads the player's commands from standard input (see README.md).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string dataDir = Path.Combine(Directory.GetCurrentDirectory(), "data");
        bool development = false, offline = false;
        long timeOffset = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) dataDir = args[++i];
            else if (args[i] == "--dev") development = true;
            else if (args[i] == "--remote-settings" && i + 1 < args.Length) RemoteSettings.SettingsFile = args[++i];
            else if (args[i] == "--time-offset" && i + 1 < args.Length) timeOffset = long.Parse(args[++i]);
            else if (args[i] == "--offline") offline = true;
        }

        // The time server stand-in answers on this machine (its clock moved by --time-offset minutes); the game's request
        // reaches it through the proxy setting. --offline points the proxy at a closed port: the game's retry path runs.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + (offline ? 9 : TimeServer.Start(timeOffset)));

        GameHost.Setup(dataDir, development);
        GameHost.Begin();
        Console.WriteLine("[Host] started; commands: wait S | tap PATH | drag PATH DX DY | rub PATH S | key NAME | show | time | notifications | open ID | quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!GameHost.Execute(line))
                break;
        }
        GameHost.Quit();
        return 0;
    }
}
