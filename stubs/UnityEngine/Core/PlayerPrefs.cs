// Stand-in for Unity's UnityEngine.PlayerPrefs: float settings kept in a text file under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(loadedFrom))
                    {
                        foreach (string line in File.ReadAllLines(loadedFrom))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out string s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;

        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", CultureInfo.InvariantCulture);

        public static void DeleteAll() => Values.Clear();

        /// <summary>
        /// Here the file is written only by this call, whereas Unity also writes preferences to
        /// disk when the application quits.
        /// </summary>
        public static void Save()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values)
            {
                lines.Add(kv.Key + "\t" + kv.Value);
            }
            File.WriteAllLines(FilePath, lines);
        }

        internal static void Forget() => values = null;
    }
}
