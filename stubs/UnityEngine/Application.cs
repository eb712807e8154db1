// Stand-in for the Unity engine (UnityEngine): Application, PlayerPrefs, Resources and Social (Google Play Games sign-in service).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";
        public static string dataPath => Directory.GetCurrentDirectory().Replace('\\', '/') + "/Data";

        public static void LoadLevel(int index) => Runner.pendingLevel = index;
        public static void LoadLevel(string name) => Runner.pendingLevel = name;

        public static void Quit()
        {
            Runner.QuitRequested = true;
            Debug.Print("Application.Quit");
        }

        /// <summary>
        /// Writes the same fixed image bytes whatever is on screen; Unity captures the game view.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.GetFullPath(filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="));
            Debug.Print("Screenshot saved to " + path);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static string FilePath;

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object value) && value is int ? (int)value : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object value) && value is string ? (string)value : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();

        /// <summary>
        /// Writes only on Save and only if FilePath is set; Unity also saves PlayerPrefs when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            if (FilePath != null)
            {
                File.WriteAllLines(FilePath, values.Select(pair => pair.Value.GetType().Name + "\t" + pair.Key + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
            }
        }

        public static void Load()
        {
            values.Clear();
            if (FilePath == null || !File.Exists(FilePath))
            {
                return;
            }
            foreach (string[] parts in File.ReadAllLines(FilePath).Select(line => line.Split('\t', 3)).Where(parts => parts.Length == 3))
            {
                values[parts[1]] = parts[0] == "Int32" ? int.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2];
            }
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject)
            {
                Runner.Prefab((GameObject)asset);
            }
            assets[path] = asset;
        }

        /// <summary>
        /// Finds only assets passed to Register and warns otherwise; Unity loads from Resources
        /// folders and returns null quietly.
        /// </summary>
        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            Debug.LogWarning("Resources.Load: nothing registered at " + path);
            return null;
        }
    }

    public static class Social
    {
        static readonly List<(string Board, long Score)> scores = new List<(string Board, long Score)>();
        public static IReadOnlyList<(string Board, long Score)> ReportedScores => scores;
        public static int AchievementsUIShown { get; private set; }

        /// <summary>
        /// Always reports success at once; on a device the result comes from the active social
        /// platform.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Print("Social.ReportScore " + score + " to " + board);
            scores.Add((board, score));
            callback?.Invoke(true);
        }

        public static void ShowAchievementsUI()
        {
            AchievementsUIShown++;
            Debug.Print("Social.ShowAchievementsUI");
        }

        internal static void Clear()
        {
            scores.Clear();
            AchievementsUIShown = 0;
        }
    }
}
