/*
 * Results-list row: Setup writes the car's name and score and shows either the player label or the
 * AI marker.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏结束后的面板上的排行榜上显示的玩家数据
/// </summary>
public class UIItemOverPlayerInfo : MonoBehaviour {
    
    [Tooltip("必须指定")]
    [SerializeField]
    private Text labelNameRanking;

    [SerializeField]
    [Tooltip("必须指定")]
    private Text labelScore;

    [Space]
    [SerializeField]
    private Text labelNamePop;


    /// <summary>
    /// 用来显示玩家控制的车
    /// </summary>
    [Tooltip("用来显示是玩家类型还是电脑类型，只会显示其中一个")]
    [SerializeField]
    private Text typePlayer;
    /// <summary>
    /// 用来显示电脑的车
    /// </summary>
    [SerializeField]
    private GameObject typeAI;
    

    /// <summary>
    /// 将数据和视图同步一下是
    /// </summary>
    public void Setup(CarBase target) {

        // Counts as player-controlled only when the car is a CarPlayer.
        bool isPlayerControl = (target as CarPlayer) != null;

        if (labelNamePop != null) {
            labelNamePop.text = target.PlayerName;
        }
        // The ranking name and score labels must be assigned. The pop-up name and the type markers
        // are optional and are skipped when unassigned.
        labelNameRanking.text = target.PlayerName;

        labelScore.text = target.Score.ToString();

        // 显示是玩家还是AI
        if (typePlayer != null && typeAI != null) {
            typePlayer.gameObject.SetActive(isPlayerControl);
            // Shows a one-based index; for example, PlayerIndex 0 becomes "P1".
            typePlayer.text = "P" + (target.PlayerIndex + 1);
            typeAI.SetActive(!isPlayerControl);
        }

    }

}
