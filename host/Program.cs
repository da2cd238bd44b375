// The start: plays the engine's part for the game's scripts, headless. Usage: host [frames]
using System;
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
            for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
            {
                EngineHost.Step();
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
            EngineHost.RunStartMethods(Assembly.Load("BelowTheStone"));
            SceneManager.LoadScene("MainMenu");
        }
    }
}
