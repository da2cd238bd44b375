// The start: plays the engine's part for the game's scripts, headless. Usage: host [frames]
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BelowTheStone.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
            Start(Environment.GetEnvironmentVariable("BELOWTHESTONE_DATA"));
            EchoDebugScreen();
            for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
            {
                EngineHost.Step();
                EchoDebugScreen();
            }
            return 0;
        }

        /// <summary>What the engine does at launch: the data folder, the game's start methods, the first scene.</summary>
        public static void Start(string persistentDataPath)
        {
            if (!string.IsNullOrEmpty(persistentDataPath))
            {
                EngineHost.PersistentDataPath = persistentDataPath;
            }
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            Content.Register();
            EngineHost.RunStartMethods(typeof(BelowTheStoneMainLogic).Assembly);
            SceneManager.LoadScene("MainMenu");
        }

        private static string lastEchoed;

        // No window: the lines the debug screen would show go to the console as they come.
        private static void EchoDebugScreen()
        {
            var queue = (Queue<string>)typeof(DebugScreen).GetField("consoleMessages", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            if (queue == null)
            {
                return;
            }
            string[] lines = queue.ToArray();
            int from = Array.FindLastIndex(lines, l => ReferenceEquals(l, lastEchoed)) + 1;
            for (int i = from; i < lines.Length; i++)
            {
                Console.WriteLine("[debug screen] " + lines[i]);
            }
            if (lines.Length > 0)
            {
                lastEchoed = lines[lines.Length - 1];
            }
        }
    }
}
