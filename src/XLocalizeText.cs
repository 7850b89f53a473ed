/*
 * Picks a string for the current language from a serialized list, falling back to a default text,
 * and writes it into a UI Text on the same object when the base class localizes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 字符串的本地化 请把用于本地化
/// </summary>
public sealed class XLocalizeText : XLocalizeBase
{
    [Serializable]
    public class XLocalizeDataString
    {
        /// <summary>
        /// 设置用于本地的语言
        /// </summary>
        public SystemLanguage Language { get { return language; } }

        /// <summary>
        /// 用于本地化的文本
        /// </summary>
        public string Text { get { return this.text; } }

        [SerializeField,TextArea]
        string text;
        [SerializeField]
        SystemLanguage language = SystemLanguage.Unknown;
    }

    [SerializeField,TextArea]
    string textDefault;

    [SerializeField]
    List<XLocalizeDataString> textLocalization;

    public string LocalizedText
    {
        get
        {
            for (int i = 0; i < textLocalization.Count; i++)
            {
                // The first match wins. An entry whose language is Unknown is never chosen, so
                // textDefault covers it.
                if (textLocalization[i].Language == CurrentLanguage)
                {
                    return textLocalization[i].Text;
                }
            }
            return textDefault;
        }
    }

    protected override void OnLocalize()
    {
        if (!autoLocalize)
        {
            return;
        }
        Text uiTxt = GetComponent<Text>();
        // Without a Text component, the string can still be read through LocalizedText.
        if (uiTxt == null)
        {
            return;
        }
        uiTxt.text = LocalizedText;
    }
}
