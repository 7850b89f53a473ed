/*
 * Spawns pickups during play at random child transforms of this object. Every trySpawnTime seconds
 * a random roll may spawn one. A separate counter forces an attempt after maxTimeNoSpawn seconds
 * without one. Any attempt is skipped when an active pickup lies within 1.5 units of the chosen
 * point. Prefabs are picked uniformly from the array, so listing one several times raises its
 * chance.
 */
using UnityEngine;

/// <summary>
/// 生成拾取物的管理器
/// </summary>
public class PickupSpawnController : MonoBehaviour {


    private const float DISTANCE_THRESHOLD = 1.5f;

    // 计时器，每隔多长时间尝试生成一次
    private float timer;
    // 多长时间没有生成
    private float counterSinceLastSpawn;

    /// <summary>
    /// 可以生成的拾取物
    /// </summary>
    [SerializeField]
    [Tooltip("每次尝试创建一个实例都会随机选择这个列表中的一个来创建，所以可以根据出现的次数来实现不同的概率")]
    private PickupBase[] pickup_prefabs;

    /// <summary>
    /// 每隔多长时间尝试生成一次
    /// </summary>
    [Tooltip("没多长时间尝试生成一个道具")]
    [Range(0, 2.5f)]
    [SerializeField]
    private float trySpawnTime = 0.6f;

    /// <summary>
    /// 尝试生成道具的概率
    /// </summary>
    [SerializeField]
    [Tooltip("每次尝试生成道具成功的概率")]
    [Range(0, 1)]
    private float trySpawnRate = 0.15f;

    /// <summary>
    /// 多长时间不产生道具的话强制生成一个
    /// </summary>
    [Tooltip("最长这么长时间如果没有生成，那么会强制生成一个")]
    [Range(2.5f, 15)]
    [SerializeField]
    private float maxTimeNoSpawn = 7.5f;

    void Update() {
        GameController gm = GameController.Current;
        if (gm != null && gm.Playing) {
            this.OnUpdate(Time.deltaTime);
        }
    }

    void OnUpdate(float dt) {

        timer += dt;
        if (timer > trySpawnTime) {
            // With 0.6 seconds and a rate of 0.15, a success comes about every 4 seconds on
            // average.
            if (Random.value <= trySpawnRate) {
                this.OnTrySpawnOne();
                // The counter resets even when the attempt returns early on an occupied point.
                counterSinceLastSpawn = 0;
            }
            timer = 0;
        }

        counterSinceLastSpawn += dt;
        if (counterSinceLastSpawn > maxTimeNoSpawn) {
            this.OnTrySpawnOne();
            counterSinceLastSpawn = 0;
        }

    }


    void OnTrySpawnOne() {

        // 随机选择一个生成的出生点
        int i = Random.Range(0, this.transform.childCount);
        var position = this.transform.GetChild(i).position;
        PickupBase[] pickups = PickupBase.Currents;
        foreach (var p in pickups) {
            // Distance is measured in full 3D, height included.
            if ((p.transform.position - position).magnitude < DISTANCE_THRESHOLD) {
                return;
            }
        }

        // 随机选择一个生成
        var pfb = pickup_prefabs[Random.Range(0, pickup_prefabs.Length)];
        XGameObjectPool.Current.GrabFromPool(pfb.gameObject, position, pfb.transform.rotation);

    }

}
