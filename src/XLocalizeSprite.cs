/*
 * Picks a sprite for the current language from a serialized list, falling back to a default
 * sprite. It applies that sprite to a SpriteRenderer and/or Image on the same object whenever the
 * base class asks for localization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sprite的本地化，非常简单
/// 如果没有找到数据，那么会显示defaultSpirte
/// </summary>
public sealed class XLocalizeSprite : XLocalizeBase
{
    [Serializable]
    public class XLocalizeDataSprite
    {
        /// <summary>
        /// 设置用于本地的语言
        /// </summary>
        public SystemLanguage Language { get { return language; } }

        /// <summary>
        /// 用于本地化的精灵
        /// </summary>
        public Sprite Sprite { get { return this.sprite; } }

        [SerializeField]
        Sprite sprite;
        [SerializeField]
        SystemLanguage language = SystemLanguage.Unknown;
    }
    [SerializeField]
    Sprite spriteDefault;
    [SerializeField]
    List<XLocalizeDataSprite> spriteLocalization;

    /// <summary>
    /// 获取精灵
    /// </summary>
    public Sprite LocalizedSprite
    {
        get
        {
            for (int i = 0; i < spriteLocalization.Count; i++)
            {
                // The first matching entry wins. Entries left at Unknown never match, because
                // CurrentLanguage always resolves Unknown to a real language.
                if (spriteLocalization[i].Language == CurrentLanguage)
                {
                    return spriteLocalization[i].Sprite;
                }
            }
            return spriteDefault;
        }
    }

    protected override void OnLocalize()
    {
        // With autoLocalize off, the sprite is only reachable through LocalizedSprite.
        if (!autoLocalize)
        {
            return;
        }

        SpriteRenderer sprRen = GetComponent<SpriteRenderer>();
        Image img = GetComponent<Image>();
        // When both components exist, both are set; with neither, nothing changes.
        if (sprRen == null && img == null)
        {
            return;
        }
        if (sprRen != null)
        {
            sprRen.sprite = LocalizedSprite;
        }
        if (img != null)
        {
            img.sprite = LocalizedSprite;
        }
    }
}
