/*
 * Shows or hides a set of watermark objects depending on the environment flag
 * GreenTool.Current.Is4399. The check runs once in Start, but visibility is reapplied every frame.
 */
using UnityEngine;

public class XWatermarkFor4399 : MonoBehaviour 
{
    [SerializeField]
    [Tooltip("勾上以后在4399环境下会隐藏水印,反之显示")]
    private bool flipped = false;

    [Tooltip("这些是此脚本所控制的水印对象,4399环境下会显示")]
    [SerializeField]
    private GameObject[] watermarks;

    [Space(8)]
    [SerializeField]
    [Tooltip("这个值只是用来测试用的,强制认为当前环境是4399,编辑器使用的")]
    private bool forceAs4399;

    private bool is4399Env = true;

    void Start()
    {
        Check4399Env();
        RefreshShow();
    }

    void Update()
    {
        RefreshShow();
    }
    private void Check4399Env()
    {
        is4399Env = GreenTool.Current.Is4399;
        // The inspector override makes the check count as true whatever GreenTool reports.
        if (forceAs4399)
        {
            is4399Env = true;
        }
        RefreshShow();
    }

    private void RefreshShow()
    {
        foreach(var item in watermarks)
        {
            // An item is visible when is4399Env is true, unless flipped inverts that.
            item.SetActive(flipped ? !is4399Env : is4399Env);
        }
    }
}
