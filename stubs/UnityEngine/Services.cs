// Stand-in for the Unity engine's static services: Application, Input, Time, Screen, Debug,
// PlayerPrefs, Resources and the Android bridge (there is no Android device here, so each call is
// printed and kept).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public enum FontStyle { Normal, Bold }

    public enum TextAlignment { Left, Center, Right }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(string name)
        {
            Host.LoadScene(name, Host.sceneOrder.IndexOf(name));
        }

        public static void LoadLevel(int index)
        {
            Host.LoadScene(index >= 0 && index < Host.sceneOrder.Count ? Host.sceneOrder[index] : "", index);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.quitRequested = true;
        }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>The device's tilt, set by the host.</summary>
        public static Vector3 acceleration { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
        public static int sleepTimeout;
        public static ScreenOrientation orientation;
    }

    public static class Debug
    {
        /// <summary>
        /// This is always true here, so debug-only branches always run, whereas in Unity it is
        /// false in a player build that is not a development build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    /// <summary>
    /// Saved to a file in the working directory and read back at the next start, as a phone keeps
    /// them between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";
        private static readonly Dictionary<string, string> values = Read();

        private static Dictionary<string, string> Read()
        {
            var read = new Dictionary<string, string>();
            if (File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path).Where(l => l.Contains('\t')))
                    read[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
            }
            return read;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return values.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static void Save()
        {
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// Registers what the engine's asset folder holds under a path. A GameObject becomes a
        /// prefab: kept inactive, never woken and never unloaded.
        /// </summary>
        public static void Add(string path, Object asset)
        {
            var go = asset as GameObject;
            if (go != null)
                go.asset = true;
            assets[path] = asset;
        }

        public static Object Load(string path)
        {
            Object asset;
            if (assets.TryGetValue(path, out asset))
                return asset;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Host.objects.SelectMany(o => o.components.OfType<T>()).Concat(Host.objects.OfType<T>()).ToArray();
        }
    }

    public class AndroidJavaClass
    {
        /// <summary>Every static call made, as class, method and arguments.</summary>
        public static readonly List<object[]> calls = new List<object[]>();

        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            calls.Add(new object[] { className, methodName, args });
            Console.WriteLine("android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}
