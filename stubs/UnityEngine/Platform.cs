// Stand-in for the Unity engine: platform, storage, logging, input and settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13,
        WebGLPlayer = 17
    }

    /// <summary>Unity's languages, with Unity's numbers.</summary>
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6,
        Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13,
        French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
        Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31,
        Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    /// <summary>The desktop player that this machine is.</summary>
    public static class Application
    {
        public static int targetFrameRate = -1;

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isMobilePlatform
        {
            // This is fixed at false, whereas Unity reports true on mobile players.
            get { return false; }
        }

        public static bool isWebPlayer
        {
            get { return false; }
        }

        public static string absoluteURL
        {
            // This is always empty, whereas Unity gives the page's URL in a WebGL player.
            get { return string.Empty; }
        }

        /// <summary>The language of the machine's culture; Unknown for one not listed.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.TwoLetterISOLanguageName == "zh")
                {
                    return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK")
                        ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                foreach (SystemLanguage lan in Enum.GetValues(typeof(SystemLanguage)))
                {
                    if (lan.ToString() == culture.EnglishName.Split(' ')[0])
                    {
                        return lan;
                    }
                }
                return SystemLanguage.Unknown;
            }
        }

        /// <summary>Prints the script, as the web page would receive it.</summary>
        public static void ExternalEval(string script)
        {
            Console.WriteLine("eval " + script);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("error: " + exception);
        }
    }

    /// <summary>Kept in a file beside the program, read on first use.</summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("i") && int.TryParse(v.Substring(1), out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = "s" + value;
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        /// <summary>
        /// The file is written only here and by DeleteAll. Unity also writes PlayerPrefs to disk
        /// when the application quits, which this stub does not do.
        /// </summary>
        public static void Save()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values)
            {
                lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
            }
            File.WriteAllLines(path, lines);
        }
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }

    /// <summary>Key states that the host sets.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        internal static void Set(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
            {
                down.Add(key);
            }
            else if (!pressed)
            {
                held.Remove(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Clear()
        {
            held.Clear();
            down.Clear();
        }
    }

    public static class QualitySettings
    {
        static int level = 3;

        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
        }

        public static void IncreaseLevel()
        {
            SetQualityLevel(level + 1);
        }

        public static void DecreaseLevel()
        {
            SetQualityLevel(level - 1);
        }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded, and the operation comes back already finished, whereas Unity's
            // completes later.
            return new AsyncOperation { progress = 1, isDone = true };
        }
    }

    public struct LayerMask
    {
        internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI",
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null, null, null };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

    }
}
