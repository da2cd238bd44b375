// Host side of the engine stand-in: what a start program or a test uses to play the engine (frames, assets, scenes, paths).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Length of one frame in unscaled seconds (default 1/60).</summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        /// <summary>Folder behind Application.persistentDataPath (default: a folder under the system temp folder).</summary>
        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "BelowTheStone");

        /// <summary>Folder behind Application.streamingAssetsPath (default: StreamingAssets beside the program).</summary>
        public static string StreamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>True once the game called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Addresses the game asked Application.OpenURL to open (no browser is started).</summary>
        public static List<string> OpenedUrls { get; } = new List<string>();

        /// <summary>Sets Debug.isDebugBuild (false by default: a release player).</summary>
        public static bool DebugBuild
        {
            get { return Debug.isDebugBuild; }
            set { Debug.isDebugBuild = value; }
        }

        /// <summary>Runs frames: scene loads, FrameStart, fixed steps, Update, coroutines/Invoke, LateUpdate, OnGUI, Destroy, FrameEnd.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                EngineCore.RunFrame(FrameTime);
            }
        }

        /// <summary>Adds an asset found by key; a GameObject becomes a prefab (no parent or scene, inactive in the hierarchy).</summary>
        public static void RegisterAsset(string key, Object asset)
        {
            if (asset is GameObject g)
            {
                bool was = g.activeInHierarchy;
                g.transform.Attach(null);
                g.scene = SceneManager.assetScene;
                EngineCore.ActiveChanged(g, was);
            }
            Resources.assets.Add((key, asset));
        }

        /// <summary>Code that makes a scene's objects when the scene named name loads (scene files are not here).</summary>
        public static void RegisterScene(string name, Action build) => SceneManager.builders[name] = build;

        /// <summary>Calls [RuntimeInitializeOnLoadMethod] methods in load-type order; AfterSceneLoad ones after the next scene load.</summary>
        public static void RunStartMethods(Assembly assembly)
        {
            var methods = new List<(MethodInfo method, RuntimeInitializeLoadType when)>();
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            foreach (Type t in types)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a != null && !m.ContainsGenericParameters && m.GetParameters().Length == 0)
                    {
                        methods.Add((m, a.loadType));
                    }
                }
            }
            foreach (RuntimeInitializeLoadType when in new[] { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad })
            {
                foreach ((MethodInfo m, RuntimeInitializeLoadType w) in methods.Where(x => x.when == when))
                {
                    Messages.Call(null, m, null);
                }
            }
            MethodInfo[] after = methods.Where(x => x.when == RuntimeInitializeLoadType.AfterSceneLoad).Select(x => x.method).ToArray();
            SceneManager.afterLoad += () =>
            {
                foreach (MethodInfo m in after)
                {
                    Messages.Call(null, m, null);
                }
            };
        }

        /// <summary>Drops every object, scene, asset, builder, coroutine and Invoke, restarts time; the PlayerLoop is kept.</summary>
        public static void Reset()
        {
            EngineCore.Clear();
            Scheduler.Reset();
            SceneManager.Reset();
            Resources.assets.Clear();
            Time.Reset();
            PlayerPrefs.Forget();
            QuitRequested = false;
            OpenedUrls.Clear();
            Debug.isDebugBuild = false;
            EngineHooks.RaiseReset();
        }
    }
}
