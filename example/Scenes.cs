using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers the builders of every scene: in Unity the scene files hold these objects.
/// </summary>
public static partial class Scenes
{
    /// <summary>Ticks useTouchCtl on the maps' touch controls (--touch).</summary>
    public static bool TouchControls;

    public static void Register()
    {
        // The project's layers: score crystals (spar) pass through cars and each other.
        Host.SetLayerName(8, "car");
        Host.SetLayerName(9, "spar");
        Physics.IgnoreLayerCollision(8, 9);
        Physics.IgnoreLayerCollision(9, 9);
        Host.RegisterScene("level_menu", BuildMenu);
        Host.RegisterScene("level_loading", BuildLoading);
        Host.RegisterScene("Basics", BuildBasics);
        Host.RegisterScene("Sequences", BuildSequences);
        for (int i = 1; i <= 4; i++)
        {
            int map = i;
            Host.RegisterScene("level_" + map, () => BuildMap(map));
        }
    }

    /// <summary>Every sound id that the scripts play: snd_count0-3 and snd_fly_0-3 by number.</summary>
    static readonly string[] soundIds = {
        "bgm_normal", "bgm_over", "snd_buttonLarge", "snd_buttonPlay", "snd_buttonSmall", "snd_count0", "snd_count1",
        "snd_count2", "snd_count3", "snd_fireworks", "snd_flash", "snd_fly_0", "snd_fly_1", "snd_fly_2", "snd_fly_3",
        "snd_hitNormal", "snd_hitScore", "snd_move", "snd_over", "snd_pickBonus", "snd_pickGrow", "snd_pickPower",
        "snd_reach", "snd_stop"
    };

    /// <summary>The XAudioCenter that each scene holds, with a blank clip for every id.</summary>
    static XAudioCenter AudioCenter()
    {
        var items = new List<XAudioCenter.XAudioCenterClipItem>();
        foreach (string id in soundIds)
        {
            items.Add(new XAudioCenter.XAudioCenterClipItem { id = id, clip = Build.Clip(id) });
        }
        return Build.Add<XAudioCenter>(Build.Object("XAudioCenter"), "soundList", items);
    }
}
