/*
 * Keeps one persistent instance that passes JavaScript strings to the hosting web page through
 * Application.ExternalEval. The first instance survives scene loads, and later ones destroy
 * themselves. On Start it runs every non-empty script in evalInit once, and Eval(id) later runs
 * the script paired with that id in evalList.
 */
using System;
using UnityEngine;

public class XEvalForWeb : MonoBehaviour 
{
    //using this will be dangerous
    //这个是类强烈保证单例模式
    private static XEvalForWeb current = null;
    public static XEvalForWeb Current
    {
        get { return current; }
    }

    private static bool alreadyStart = false;

    [SerializeField]
    private XEvalDataItem[] evalInit;

    [SerializeField]
    private XEvalDataItem[] evalList;
     
	void Awake () 
    {
        if (current == null)
        {
            current = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
	}

    void Start()
    {
        Init();
    }

    private void Init()
    {
        // The static flag limits the init scripts to one run per application run, whichever
        // instance reaches Start.
        if (alreadyStart)
        {
            return;
        }

        alreadyStart = true;

        foreach (var item in evalInit)
        {
            if (item.Eval != string.Empty)
            {
                Application.ExternalEval(item.Eval);
            }
        }
    }

    public void Eval(string id)
    {
        foreach (var item in evalList)
        {
            // The first item with a matching id wins and later duplicates are never run; if
            // nothing matches, an error is logged.
            if (item.ID == id)
            {
                Application.ExternalEval(item.Eval);
                return;
            }
        }

        Debug.LogError("无法调用外部命令：" + id);
    }
}

[Serializable]
public class XEvalDataItem
{
    [SerializeField]
    private string id = string.Empty;

    [Tooltip("外部html的js代码")]
    [SerializeField]
    private string eval = string.Empty;

    public string ID
    {
        get { return id; }
    }
    public string Eval
    {
        get { return eval; }
    }
}
