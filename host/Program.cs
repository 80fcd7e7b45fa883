// The start: does the Unity player's part. It keeps the game's files in a folder of its own, points the game at
// the game server's stand-in on this machine (NetworkConfig's "Local Sandbox"), gives the engine assets that are not
// here as blank placeholders, loads the Boot scene and runs the given count of frames (default 600), the log going
// to the console.
using System;
using System.IO;
using UnityEngine;

namespace Pluto.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
            Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
            NetworkConfig.changeServer("Local Sandbox");
            Application.blankPlaceholders = true; // the scenes' objects are engine assets, not here
            Application.LoadLevel("Boot");
            for (int n = 0; n < frames; ++n)
            {
                PlayerLoop.RunFrame();
                System.Threading.Thread.Sleep((int)(Time.FrameStep * 1000));
            }
            Console.WriteLine("Ran " + frames + " frames; scene: " + Application.loadedLevelName);
            return 0;
        }
    }
}
