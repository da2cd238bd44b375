// Stand-in for Unity's UnityEngine.Application: a running release player; paths and quit/URL requests go to EngineHost.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;

        public static bool isEditor => false;

        public static string version => "1.0";

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineHost.PersistentDataPath);
                return EngineHost.PersistentDataPath;
            }
        }

        public static string streamingAssetsPath => EngineHost.StreamingAssetsPath;

        public static void OpenURL(string url) => EngineHost.OpenedUrls.Add(url);

        // As a player does on quitting, PlayerPrefs are written to disk.
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            PlayerPrefs.Save();
        }
    }
}
