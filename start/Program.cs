// The host's part (the Unity scene built in code): the start program; it runs the frames and reads the device from standard input.
using System;
using System.Globalization;
using System.IO;
using StandIn;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // The first argument is the save folder and the second the starting scene; without them,
        // the current folder and Main are used.
        Game.Boot(args.Length > 0 ? args[0] : ".", args.Length > 1 ? args[1] : "Main");
        Host.Wait(0.5f);
        string line;
        // Commands run until input ends, Host.Running turns false, or a command returns false, in
        // which case Main returns at once.
        while (Host.Running && (line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line))
                return;
        }
        // Reached when input ends or the host stops running, so the game still gets
        // Application.Quit.
        Commands.Run("quit");
    }
}

public static class Game
{
    public static CoreGameDef Def;

    public static void Boot(string saveFolder, string scene = "Main")
    {
        Directory.CreateDirectory(saveFolder);
        Host.persistentDataPath = saveFolder;
        Def = Assets.CoreGame();
        Host.RegisterScene("Main", () => MainScene.Build(Def));
        Host.RegisterScene("Demo", () => new GameObject("YumiDemo").AddComponent<YumiMediationSDK_UnityDemo>());
        for (int i = 0; i < Def.planets.Count; i++)
        {
            // A copy per iteration is needed because the lambdas run later, and without it they
            // would all read the for variable's final value, Def.planets.Count.
            var n = i;
            Host.RegisterScene(Def.planets[i].scene, () => Assets.BuildPlanet(n));
        }
        Host.Start(scene);
    }
}

public static class Commands
{
    // One line of the device: returns false on quit.
    public static bool Run(string line)
    {
        // At most two parts: the command word, and the rest as its argument text.
        var p = line.Trim().Split(new[] { ' ' }, 2);
        var arg = p.Length > 1 ? p[1].Trim() : "";
        try
        {
            switch (p[0])
            {
                // Blank lines, wait, screen and unknown commands return without a Host.Frame,
                // while the device commands, and any command that throws, step one frame.
                case "": return true;
                case "wait": Host.Wait(F(arg, 0)); return true;
                case "touch": Device.Touch(F(arg, 0), F(arg, 1)); break;
                case "move": Device.Move(F(arg, 0), F(arg, 1)); break;
                case "release": Device.Release(); break;
                case "tap":
                    if (!Device.Tap(arg))
                        Host.Print("no such button: " + arg);
                    break;
                case "background": Device.Background(); break;
                case "foreground": Device.Foreground(); break;
                case "back": Device.Back(); break;
                case "screen": Console.Write(Device.Screen()); return true;
                case "quit": Application.Quit(); return false;
                default: Host.Print("unknown command: " + p[0]); return true;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        Host.Frame();
        return true;
    }

    static float F(string arg, int i)
    {
        // Takes the i-th space-separated number, read with the invariant culture so "0.5" parses
        // in any locale. For example, "touch 0.2 0.7" gives 0.2 and 0.7, and a missing value
        // throws, which Run catches and logs.
        return float.Parse(arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[i], CultureInfo.InvariantCulture);
    }
}
