/*
 * Per-player HUD row. SetData fills in the name and the player/AI marker. Each frame the score
 * label and colours then follow the car, and the power bar eases toward the car's power progress.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏过程中的玩家信息显示
/// </summary>
public class UIItemGamePlayerInfo : MonoBehaviour {

    [SerializeField]
    private Text labelName;

    [SerializeField]
    private Text labelScore;

    [SerializeField]
    private RectTransform barRect;

    [SerializeField]
    private RectTransform barIndicator;

    [SerializeField]
    private Image barColor;

    /// <summary>
    /// 用来显示玩家控制的车
    /// </summary>
    [Tooltip("用来显示是玩家类型还是电脑类型，只会显示其中一个")]
    [SerializeField]
    private GameObject typePlayer;
    /// <summary>
    /// 用来显示电脑的车
    /// </summary>
    [SerializeField]
    private GameObject typeAI;

    void Update() {
        this.UpdateBlock();
    }


    CarBase target;

    // Jelly效果，减少卡顿感
    private float progressFollower = 1;

    /// <summary>
    /// 设置玩家展示的数据
    /// </summary>
    public void SetData(GamePlayerDefine data, CarBase car) {

        // Null data shows "---" and the AI marker.
        labelName.text = data == null ? "---" : data.playerName;
        bool isPlayer = data != null && data.type == GamePlayerDefine.GamePlayerType.Player;
        typePlayer.SetActive(isPlayer);
        typeAI.SetActive(!isPlayer);

        this.target = car;

    }

    void UpdateBlock() {
        if (target == null) {
            return;
        }

        // 更新计分板之类的东西
        float progressStep = (this.target.PowerProgress - this.progressFollower) * 0.1f;
        if (progressStep > -0.01f && progressStep < 0.01f) {
            // 不持续更新了
            progressStep = this.target.PowerProgress - this.progressFollower;
        }
        progressFollower += progressStep;
        progressFollower = Mathf.Clamp01(progressFollower);

        labelScore.text = target.Score.ToString();
        labelScore.color = target.CarColor;
        this.barColor.color = target.CarColor;
        // Bar width is the full bar width times the clamped follower, keeping the current height.
        barIndicator.sizeDelta = new Vector2(barRect.rect.size.x * progressFollower, barIndicator.sizeDelta.y);

    }

}
