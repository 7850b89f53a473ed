/*
 * Persists a fixed set of string values in PlayerPrefs under a prefix, together with a two-number
 * checksum. The constructor takes the id set from OnDefineIds, loads every value and verifies the
 * checksum. A mismatch, including a fresh install with no checksum, wipes all values and writes a
 * new checksum. Loads read the in-memory items, while each Save reloads and reverifies first, then
 * writes all values and a new checksum. XSaverDataItem holds one value as its raw string plus any
 * double, float or int it parses as.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 数据存储工具
/// 本工具用于对数据进行。。。加密操作
/// 但是还请注意。。你的数据还是容易被搜索到的。。
/// 不要随便用作线上的工具，最好只做单机用
/// 
/// 需要重写OnDefineIds来存储
/// </summary>
public abstract class XSaver
{
    //数据前缀
    const string DATA_PREFIX = "xsaver.";

    Dictionary<string, XSaverDataItem> data;

    //构造函数来一次性读取并校验上一次的存储
    public XSaver()
    {
        // Only ids listed by OnDefineIds are accepted later. The null placeholders are all
        // replaced by LoadData before any Load can run.
        data = new Dictionary<string, XSaverDataItem>(); //首先读取所有的Item进来
        // OnDefineIds is virtual and runs inside the base constructor, so an override sees only
        // subclass field initializers, not anything set in the subclass constructor body.
        string[] ids = OnDefineIds();
        foreach (string id in ids)
        {
            data[id] = null;
        }
        LoadAndVarifySaver(); //记载所有的Item 并校验
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string LoadString(string id)
    {
        string re = string.Empty;
        if (data.ContainsKey(id))
        {
            re = data[id].Value;
        }
        else
        {
            Debug.LogError("正在读取的数据其id未定义。id：" + id);
        }
        return re;
    }

    /// <summary>
    /// 加载数据 使用当前上下文中最大精度的数据
    /// </summary>
    /// <param name="id"></param>
    /// <param name="defaultValue">在没找到的情况下的数据</param>
    /// <returns></returns>
    public double LoadDouble(string id, double defaultValue = 0)
    {
        if (data.ContainsKey(id))
        {
            // This is null when the stored text did not parse as a double, including an empty
            // value, so defaultValue is returned.
            double? re = data[id].AsDouble;
            return re.HasValue ? re.Value : defaultValue;
        }
        else
        {
            Debug.LogError("正在读取的数据其id未定义。id：" + id);
            return defaultValue;
        }
    }

    /// <summary>
    /// 加载数据 使用当前上下文中最大精度的数据
    /// </summary>
    /// <param name="id"></param>
    /// <param name="defaultValue">在没找到的情况下的数据</param>
    /// <returns></returns>
    public float LoadFloat(string id, float defaultValue = 0)
    {
        if (data.ContainsKey(id))
        {
            float? re = data[id].AsFloat;
            return re.HasValue ? re.Value : defaultValue;
        }
        else
        {
            Debug.LogError("正在读取的数据其id未定义。id：" + id);
            return defaultValue;
        }
    }

    /// <summary>
    /// 加载数据 使用当前上下文中最大精度的数据
    /// </summary>
    /// <param name="id"></param>
    /// <param name="defaultValue">在没找到的情况下的数据</param>
    /// <returns></returns>
    public int LoadInt(string id, int defaultValue = 0)
    {
        if (data.ContainsKey(id))
        {
            int? re = data[id].AsInt;
            return re.HasValue ? re.Value : defaultValue;
        }
        else
        {
            Debug.LogError("正在读取的数据其id未定义。id：" + id);
            return defaultValue;
        }
    }

    /// <summary>
    /// 保存数据到本地并且带有校验 使用string存储
    /// </summary>
    /// <param name="id"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public void Save(string id, string v)
    {
        // Values are reloaded from PlayerPrefs and checked first. If the check fails, everything
        // is reset and this value is not stored.
        if (!LoadAndVarifySaver())
        {
            return;
        }
        if (!data.ContainsKey(id))
        {
            Debug.LogError("正在保存的数据其id未定义，保存失败。id：" + id);
        }
        else
        {
            // SaveData rewrites every value, not just this id, and then the checksum.
            data[id] = new XSaverDataItem(v);
            SaveData();
        }
    }

    /// <summary>
    /// 保存数据到本地并且带有校验 使用double存储
    /// </summary>
    /// <param name="id"></param>
    /// <param name="v"></param>
    public void Save(string id, double v)
    {
        if (!LoadAndVarifySaver())
        {
            return;
        }
        if (!data.ContainsKey(id))
        {
            Debug.LogError("正在保存的数据其id未定义，保存失败。id：" + id);
        }
        else
        {
            data[id] = new XSaverDataItem(v);
            SaveData();
        }
    }

    /// <summary>
    /// 清除存档并重新记录
    /// </summary>
    public void Clear()
    {
        ResetData();
    }

    /// <summary>
    /// 重写此方法来定义需要的数据
    /// 绝大部分情况请记得父类调用一次
    /// </summary>
    protected virtual string[] OnDefineIds()
    {
        return new string[] { };
    }

    /// <summary>
    /// 读取并初始化存档
    /// </summary>
    bool LoadAndVarifySaver()
    {
        // 读取数据
        LoadData();

        // A missing key reads as 0, which fails the A range check in CheckVerify, so a new store
        // is reset here.
        int A = PlayerPrefs.GetInt(DATA_PREFIX + "verifyA", 0);
        int B = PlayerPrefs.GetInt(DATA_PREFIX + "verifyB", 0);
        if (!CheckVerify(A, B))
        {
            ResetData();
            Debug.LogError("存档被篡改了或者是全新的，已经重新初始化！");
            return false;
        }
        return true;
    }

    void LoadData()
    {
        // The keys are copied first because assigning into the dictionary while enumerating its
        // Keys would invalidate the enumerator.
        List<string> items = new List<string>(data.Keys);
        foreach (string id in items)
        {
            data[id] = new XSaverDataItem(PlayerPrefs.GetString(DATA_PREFIX + id, string.Empty));
        }
    }

    void ResetData()
    {
        List<string> items = new List<string>(data.Keys);
        foreach (string id in items)
        {
            data[id] = new XSaverDataItem();
            // The keys are deleted and then rewritten as empty strings by SaveData with a fresh
            // checksum, so the next verification passes.
            PlayerPrefs.DeleteKey(DATA_PREFIX + id);
        }
        SaveData();
    }

    void SaveData()
    {
        // 保存数据
        foreach (KeyValuePair<string, XSaverDataItem> kvp in data)
        {
            PlayerPrefs.SetString(DATA_PREFIX + kvp.Key, kvp.Value.Value);
        }

        int verifyA = 0;
        int verifyB = 0;
        // 校验
        CalcVerify(ref verifyA, ref verifyB);
        PlayerPrefs.SetInt(DATA_PREFIX + "verifyA", verifyA);
        PlayerPrefs.SetInt(DATA_PREFIX + "verifyB", verifyB);

        // 写入
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 计算校验数据
    /// </summary>
    /// <param name="A"></param>
    /// <param name="B"></param>
    void CalcVerify(ref int A, ref int B)
    {
        // A is random in 10..99, because the int Range excludes 100. A is stored beside B, and
        // CheckVerify repeats the same sum using the stored A.
        A = UnityEngine.Random.Range(10, 100);
        B = 0;
        foreach (KeyValuePair<string, XSaverDataItem> kvp in data)
        {
            string v = kvp.Value.Value;
            int t = v.Length;
            // Each value contributes its length plus its char codes, mod 100: "12" gives 2 + 49 +
            // 50 = 101, so 1.
            foreach (char c in v)
            {
                t += c;
            }
            t %= 100;
            B += t;
        }
        // B % A uses B before this addition. With B = 1 and A = 10: B = 1 + 10 + 1 + 370 = 382,
        // then 382 % 90 = 22, plus 10 gives 32.
        B += A + B % A + 37 * A;
        B %= 90;
        B += 10;
    }

    /// <summary>
    /// 验证数据
    /// </summary>
    /// <param name="A"></param>
    /// <param name="B"></param>
    /// <returns></returns>
    bool CheckVerify(int A, int B)
    {
        if (A < 10 || A >= 100 || B < 0 || B >= 100)
        {
            return false;
        }
        int t = 0;
        foreach (KeyValuePair<string, XSaverDataItem> kvp in data)
        {
            string v = kvp.Value.Value;
            int t2 = v.Length;
            foreach (char c in v)
            {
                t2 += c;
            }
            t2 %= 100;
            t += t2;
        }
        t += A + t % A + 37 * A;
        t %= 90;
        t += 10;
        // The recomputed value must equal the stored B exactly, so changing any value or A breaks
        // the match unless the sums happen to coincide.
        return t == B;
    }
}

/// <summary>
/// 数据项
/// </summary>
public class XSaverDataItem
{
    //解析所得的double值
    double? parsedDouble = null;
    //解析所得的float值
    float? parsedFloat = null;
    //解析所得的int值
    int? parsedInt = null;
    //原始字符串
    string valueStr = string.Empty;

    public XSaverDataItem()
    {
        valueStr = string.Empty;
        parsedDouble = null;
        parsedFloat = null;
        parsedInt = null;
    }

    public XSaverDataItem(string v) : this()
    {
        // Null and empty text both leave an empty string with no parsed numbers, which the Load
        // methods turn into their defaults.
        if (v == string.Empty || v == null)
        {
            return;
        }
        valueStr = v;
        double vD = 0;
        // Each parse is independent: "3.5" yields a double and a float but no int, while "7"
        // yields all three.
        if (double.TryParse(v, out vD))
        {
            parsedDouble = vD;
        }
        else
        {
            parsedDouble = null;
        }

        float vF = 0;
        if (float.TryParse(v, out vF))
        {
            parsedFloat = vF;
        }
        else
        {
            parsedFloat = null;
        }

        int vI = 0;
        if (int.TryParse(v, out vI))
        {
            parsedInt = vI;
        }
        else
        {
            parsedInt = null;
        }
    }

    public XSaverDataItem(double v)
    {
        valueStr = v.ToString();
        parsedDouble = v;
        parsedFloat = Convert.ToSingle(v);
        // Convert.ToInt32 rounds half to even (2.5 becomes 2); outside the int range, or for NaN,
        // there is no int, as for text that int.TryParse refuses.
        parsedInt = (v >= int.MinValue - 0.5 && v < int.MaxValue + 0.5) ? Convert.ToInt32(v) : (int?)null;
    }

    /// <summary>
    /// 获取原始的数据
    /// </summary>
    public string Value { get { return valueStr; } }

    /// <summary>
    /// 获取解析出来的数据  可能是null
    /// </summary>
    public double? AsDouble { get { return parsedDouble; } }

    /// <summary>
    /// 获取解析出来的数据  可能是null
    /// </summary>
    public float? AsFloat { get { return parsedFloat; } }
    /// <summary>
    /// 获取解析出来的数据  可能是null
    /// </summary>
    public int? AsInt { get { return parsedInt; } }
}
