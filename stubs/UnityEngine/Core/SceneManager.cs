// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: scenes are names with root objects; loads happen next frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> requests = new List<(string, LoadSceneMode, AsyncOperation)>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly SceneData keepScene = new SceneData { name = "DontDestroyOnLoad" };
        internal static readonly SceneData assetScene = new SceneData { name = "", isAsset = true };
        private static SceneData startScene;
        private static SceneData active;
        private static SceneData loading;
        internal static Action afterLoad;

        static SceneManager()
        {
            Reset();
        }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // The scene a new object goes to: the one being built, else the active one.
        internal static SceneData SceneForNewObjects => loading ?? active;

        public static Scene GetActiveScene() => new Scene(active);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => requests.Add((sceneName, mode, null));

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            requests.Add((sceneName, mode, op));
            return op;
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (Object.IsNull(g))
            {
                return;
            }
            if (g.transform.parentField != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            g.scene = keepScene;
        }

        // Loads the scenes asked for since the last frame (called at the start of a frame).
        internal static void ProcessLoads()
        {
            while (requests.Count > 0)
            {
                (string name, LoadSceneMode mode, AsyncOperation op) = requests[0];
                requests.RemoveAt(0);
                Load(name, mode, op);
            }
        }

        private static void Load(string name, LoadSceneMode mode, AsyncOperation op)
        {
            var scene = new SceneData { name = name };
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in EngineCore.gameObjects.ToArray())
                {
                    if (!g.destroyed && g.transform.parentField == null && g.scene != null && g.scene != keepScene && g.scene != assetScene)
                    {
                        // Roots of the initial scene move into the newly loaded scene instead of
                        // being destroyed, whereas Unity's Single mode unloads every loaded scene
                        // with all its objects except those kept by DontDestroyOnLoad.
                        if (g.scene == startScene)
                        {
                            g.scene = scene;
                        }
                        else
                        {
                            EngineCore.DestroyNow(g);
                        }
                    }
                }
                startScene = null;
                active = scene;
            }
            // A name with no registered builder still loads here as an empty scene, whereas Unity
            // logs an error and loads nothing for a scene that is not in the build settings.
            if (builders.TryGetValue(name, out Action build))
            {
                loading = scene;
                try
                {
                    build();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    loading = null;
                }
            }
            if (sceneLoaded != null)
            {
                foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try
                    {
                        handler(new Scene(scene), mode);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            Action after = afterLoad;
            afterLoad = null;
            after?.Invoke();
            op?.Complete();
        }

        internal static void Reset()
        {
            requests.Clear();
            builders.Clear();
            startScene = active = new SceneData { name = "" };
            loading = null;
            afterLoad = null;
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal string name;
        internal bool isAsset;
    }
}
