/*
 * Loads key/value text tables per language from text assets into one static dictionary shared by
 * all instances, and looks strings up for the current language with a fallback language. Awake
 * feeds the default asset under English and then each serialized language asset through Init.
 * LoadData reads through XLocalizeBase.CurrentLanguage, so a lookup made before the owning
 * component's Awake finds no table, logs a warning and falls back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 文件本地化支持
/// </summary>
public sealed class XLocalizeFile : MonoBehaviour
{
    [Serializable]
    public class XLocalizeDataFile
    {
        /// <summary>
        /// 设置用于本地的语言
        /// </summary>
        public SystemLanguage Language { get { return language; } }

        /// <summary>
        /// 用于本地化的文件
        /// </summary>
        public TextAsset File { get { return this.file; } }

        [SerializeField]
        TextAsset file;
        [SerializeField]
        SystemLanguage language = SystemLanguage.Unknown;
    }
    
    [SerializeField]
    TextAsset fileDefault;

    [SerializeField]
    XLocalizeDataFile[] fileLocalization;

    /// <summary>
    /// 初始化数据
    /// </summary>
    public static void Init(SystemLanguage language, TextAsset text ,bool clear = false)
    {
        if (text == null)
        {
            return;
        }

        // Chinese is folded into ChineseSimplified, as XLocalizeBase folds the current language.
        if (language == SystemLanguage.Chinese)
        {
            language = SystemLanguage.ChineseSimplified;
        }
        int lan = (int)language;
        // With clear false an existing table is kept and new keys are merged in, a later entry
        // replacing an earlier one with the same key.
        if (data.ContainsKey(lan))
        {
            if (clear)
            {
                data[lan] = new Dictionary<string, string>();
            }
        }
        else
        {
            data.Add(lan, new Dictionary<string, string>());
        }

        int count = 0;
        StringReader reader = new StringReader(text.text);
        string str = string.Empty;
        while (true)
        {
            count++;
            if (count > 999999)
            {
                Debug.LogWarning("本地化文件读取错误或者过长:" + text.name);
                break;
            }
            str = reader.ReadLine();
            if (str == null)
            {
                break;
            }
            // A line "@key" makes the next line its value, and that line is consumed even if it
            // starts with "@": for the lines "@a", "@b", "x", the key a gets "@b" and x is
            // skipped. Lines without a leading "@" are ignored, and a value line starting with
            // "//" drops that entry.
            if (str.StartsWith("@") && str.Length > 1)
            {
                string key = str.Substring(1);
                string value = reader.ReadLine();
                if (value == null)
                {
                    break;
                }
                if (value.StartsWith("//"))
                {
                    continue;
                }
                data[lan][key] = value;
            }
        }
        reader.Close();
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string LoadData(string key, SystemLanguage defaultLang = SystemLanguage.English)
    {
        // Never returns null. For example, with French current and "title" only in the English
        // table, the English text is returned, and a key missing from both tables gives an empty
        // string.
        string value = LoadData(XLocalizeBase.CurrentLanguage, key, string.Empty);
        if (value == null)
        {
            if (XLocalizeBase.CurrentLanguage != defaultLang)
            {
                value = LoadData(defaultLang, key, string.Empty);
            }
            if (value == null)
            {
                value = string.Empty;
            }
        }
        return value;
    }

    static string LoadData(SystemLanguage language, string key, string defaultData = "")
    {
        // Null means "not found here": the key is empty, the language has no loaded table
        // (logged), or the key is missing. The public overload turns null into the fallback.
        if (key == string.Empty || key == null)
        {
            return null;
        }

        int lan = (int)language;

        if (!data.ContainsKey(lan))
        {
            Debug.LogWarning("对应的本地化文件数据没有初始化：" + language.ToString());
            return null;
        }

        if (!data[lan].ContainsKey(key))
        {
            return null;
        }
        return data[lan][key];
    }

    private void Awake()
    {
        Init(SystemLanguage.English, fileDefault);
        foreach(XLocalizeDataFile f in fileLocalization)
        {
            Init(f.Language, f.File);
        }
    }

    // 本地化文件数据
    static Dictionary<int, Dictionary<string, string>> data = new Dictionary<int, Dictionary<string, string>>();
}
