/*
 * Shakes an object's local position around where it was at Start. A static registry maps an id to
 * one shaker, so any code can request a shake through Shake. Each request becomes an item with an
 * end time on the shaker's own clock. Every frame, expired items are dropped and the largest
 * remaining magnitude sets the offset. The object returns to its start position once no items
 * remain.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 相机震动抖动工具
/// </summary>
public sealed class XSimpleShaker : MonoBehaviour
{
    /// <summary>
    /// 已经注册的震动器  通过Id来保存
    /// 会自己保存
    /// </summary>
    static Dictionary<string, XSimpleShaker> shakers = new Dictionary<string, XSimpleShaker>();

    /// <summary>
    /// 添加一个震动   相机抖动
    /// </summary>
    /// <param name="id">这个设置了可以识别同一场景中的不同的shaker，这样便于一个场景多个shaker的情况。
    /// 同一个Id只需要添加一个Shaker组件。</param>
    /// <param name="time">震动的持续时长</param>
    /// <param name="mag">震动的幅度，是一个0～1之间的数字</param>
    /// <returns>0 添加成功
    /// -1 未知的Id,添加失败
    /// -2 未指定Id，添加失败</returns>
    public static int Shake(string id, float time, float mag = 1)
    {
        if (id == string.Empty || id == null)
        {
            return -2;
        }
        if (shakers.ContainsKey(id))
        {
            // A destroyed component compares equal to null through Unity's overloaded operator, so
            // a stale entry is dropped and reported as unknown.
            if (shakers[id] != null)
            {
                shakers[id].AddShake(time, mag);
                return 0;
            }
            else
            {
                shakers.Remove(id);
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }

    //震动器Id
    [SerializeField]
    [Tooltip("这个设置了可以识别同一场景中的不同的shaker，这样便于一个场景多个shaker的情况。注意如果同时有两个相同的id，那么无法保证准确识别")]
    string shakerId = "main";

    //各个轴的抖动缩放
    [SerializeField, Space]
    [Tooltip("你可以调整抖动的各个轴 的缩放，默认是每个轴都等距抖动")]
    Vector3 shakeMagScale = new Vector3(1f, 1f, 1f);

    //原始的抖动位置
    Vector3 origLocalPos = new Vector3(0f, 0f, 0f);

    //相机本省
    Transform tran;
    //数据
    List<XSimpleShakeDataItem> data = new List<XSimpleShakeDataItem>();
    //计时器
    float timer = 0;

    void AddShake(float time, float mag)
    {
        // The end time is absolute on timer, which restarts at 0 only while no shake is pending,
        // so a shake added during another shares the running clock.
        data.Add(new XSimpleShakeDataItem(timer + time, mag));
    }

    private void Awake()
    {
        if (shakerId != string.Empty)
        {
            if (shakers.ContainsKey(shakerId))
            {
                // A later shaker with the same id replaces the earlier one in the registry.
                shakers[shakerId] = this;
            }
            else
            {
                shakers.Add(shakerId, this);
            }
        }
    }

    void OnDestroy()
    {
        if(shakerId != string.Empty)
        {
            // The entry is removed only if it still points at this shaker, so destroying a
            // replaced shaker leaves the newer registration alone.
            if(shakers.ContainsKey(shakerId) && shakers[shakerId] == this)
            {
                shakers.Remove(shakerId);
            }
        }
    }

    // 用于初始化
    private void Start()
    {
        tran = transform;
        origLocalPos = tran.localPosition;
    }

    // 每帧更新
    void Update()
    {
        if (data.Count > 0)
        {
            UpdateShake(Time.deltaTime);
        }
        else
        {
            timer = 0;
        }
    }

    void UpdateShake(float dt)
    {
        // tick
        timer += dt;

        // cale the max
        float mag = 0f;
        for (int i = 0; i < data.Count; i++)
        {
            // Magnitudes are not summed. With items (end 1.0, mag 0.3) and (end 0.5, mag 0.8), mag
            // is 0.8 at timer 0.4 and 0.3 at timer 0.6.
            if (data[i].time < timer)
            {
                data.RemoveAt(i);
                i--;
                continue;
            }
            if (data[i].mag > mag)
            {
                mag = data[i].mag;
            }
        }

        if (mag > 0)
        {
            // cale the new pos
            Vector3 axis = Random.onUnitSphere;
            Vector3 change = new Vector3(axis.x * shakeMagScale.x, axis.y * shakeMagScale.y, axis.z * shakeMagScale.z) * mag;
            // Each frame draws a fresh random offset, scaled per axis and then by mag. It is
            // always measured from origLocalPos, so offsets never accumulate.
            transform.localPosition = origLocalPos + change;
        }
        else
        {
            // When every item has expired this frame, the object is put back.
            tran.localPosition = origLocalPos;
        }
    }
}

/// <summary>
/// 震动数据项
/// </summary>
public struct XSimpleShakeDataItem
{
    //截至时间
    public float time;
    //震动强度
    public float mag;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="t">截至时间</param>
    /// <param name="m">震动强度</param>
    public XSimpleShakeDataItem(float t, float m)
    {
        time = t;
        mag = m;
    }

}
