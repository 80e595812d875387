// Stand-in for Unity's run-time statics: time, scenes, resources, saved settings, input and coroutine waits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s in this stub, unlike Unity, where deltaTime is the
        /// measured frame time.
        /// </summary>
        public static float deltaTime => 1 / 60f;
        public static float time => Host.frame / 60f;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(int index) => Host.pendingLevel = index;

        public static void LoadLevel(string name)
        {
            int index = Host.scenes.FindIndex(s => s.name == name);
            if (index < 0)
                Host.Report(new ArgumentException("Level '" + name + "' is not in the build"));
            else
                LoadLevel(index);
        }

        public static void OpenURL(string url)
        {
            Host.url = url;
            Console.WriteLine("open " + url);
        }

        public static void Quit() => Host.quit = true;
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.resources.TryGetValue(path, out Object asset) ? asset : null;

        public static T[] LoadAll<T>(string path) where T : Object =>
            Host.resources.Where(r => r.Key.StartsWith(path + "/")).Select(r => r.Value).OfType<T>().ToArray();
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        internal static string file;

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            if (file != null)
                File.WriteAllLines(file, values.Select(v => v.Key + " " + v.Value));
        }

        internal static void Read()
        {
            values.Clear();
            if (file != null && File.Exists(file))
                foreach (string[] words in File.ReadAllLines(file).Select(l => l.Split(' ')))
                    values[words[0]] = int.Parse(words[1]);
        }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => Host.keyDown == key;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 480 by 800, unlike Unity, which reports the real screen
        /// size.
        /// </summary>
        public static int width => 480;
        public static int height => 800;
    }
}
