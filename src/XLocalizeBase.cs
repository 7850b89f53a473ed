/*
 * Holds the current UI language as static state shared by every localizable component. The
 * language is resolved lazily from PlayerPrefs, then from the system language, then English, and
 * the result is written back. Each derived component registers itself in Awake and is localized at
 * once, and OnDestroy unregisters it. ChangeLanguage stores a new language and calls OnLocalize on
 * every registered component. Chinese and ChineseSimplified are treated as one language.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0649

/// <summary>
/// 可本地化的对象的基类
/// 这是一个抽象类。
/// </summary>
public abstract class XLocalizeBase : MonoBehaviour
{
    //默认语言
    const SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.English;

    /// <summary>
    /// 这里需要进行本地化操作
    /// 你可以用 Localization 访问当前语言
    /// </summary>
    protected abstract void OnLocalize();

    /// <summary>
    /// 设置该物体的本地化对象是否可以自动找到并本地化
    /// 如果设为false则需要手动调用OnLocalize
    /// </summary>
    [SerializeField]
    [Tooltip("If false, will not auto localized but store localized data only\n如果false，则不会对当前物体进行自动本地化，那就只用于存储而已")]
    protected bool autoLocalize = true;

    /// <summary>
    /// 切换语言
    /// </summary>
    /// <param name="lan"></param>
    public static void ChangeLanguage(SystemLanguage lan)
    {
        // The refresh loop runs even when the setter found no change, so passing the current
        // language still re-localizes every registered component.
        Localization = lan;
        for (int i = 0; i < cached.Count; i++)
        {
            cached[i].OnLocalize();
        }
    }

    /// <summary>
    /// 获取当前语言
    /// </summary>
    public static SystemLanguage CurrentLanguage { get { return Localization; } }

    /// <summary>
    /// 当前使用的语言 会保存到本地文件中
    /// </summary>
    static SystemLanguage Localization
    {
        get
        {
            // Unknown marks a language not resolved yet. The stored int is checked against the
            // enum because PlayerPrefs can hold any int. A stored Unknown, as left by
            // ChangeLanguage(SystemLanguage.Unknown), falls back to the system language.
            if (localization == SystemLanguage.Unknown)
            {
                int st = LoadLocalization();
                if (!System.Enum.IsDefined(typeof(SystemLanguage), st) || st == (int)SystemLanguage.Unknown)
                {
                    localization = GetSysLanguage();
                    if (localization == SystemLanguage.Unknown)
                    {
                        localization = DEFAULT_LANGUAGE;
                    }
                    SaveLocalization();
                }
                else
                {
                    localization = (SystemLanguage)st;
                }
            }
            return localization;
        }
        set
        {
            //兼容中文苹果牛逼
            if (value == SystemLanguage.ChineseSimplified || value == SystemLanguage.Chinese)
            {
                value = SystemLanguage.ChineseSimplified;
            }

            // An unchanged value skips the PlayerPrefs write.
            if (value == localization)
            {
                return;
            }
            localization = value;
            SaveLocalization();
        }
    }

    /// <summary>
    /// 保存语言数据到文件中
    /// </summary>
    static void SaveLocalization()
    {
        PlayerPrefs.SetInt("xLocalize.language", (int)localization);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 从文件中读取数据
    /// </summary>
    /// <returns></returns>
    static int LoadLocalization()
    {
        return PlayerPrefs.GetInt("xLocalize.language", (int)SystemLanguage.Unknown);
    }

    /// <summary>
    /// 获得系统语言
    /// </summary>
    /// <returns></returns>
    static SystemLanguage GetSysLanguage()
    {
        SystemLanguage lan = Application.systemLanguage;
        //兼容中文苹果牛逼
        if(lan == SystemLanguage.Chinese || lan == SystemLanguage.ChineseSimplified)
        {
            return SystemLanguage.ChineseSimplified;
        }
        return lan;
    }

    //当前的语言
    static SystemLanguage localization = SystemLanguage.Unknown;

    // 当前所有可本地化的对象
    static List<XLocalizeBase> cached = new List<XLocalizeBase>();
    
    protected virtual void Awake()
    {
        // Registration comes before OnLocalize, and the first OnLocalize that reads
        // CurrentLanguage is what triggers the lazy load.
        cached.Add(this);
        OnLocalize();
    }
    protected virtual void OnDestroy()
    {
        cached.Remove(this);
    }
}
