/*
 * Parses one typed line into words and drives the hosted game through Host: frame steps, key
 * presses, pointer input on named objects, reflective calls to public handlers, and a screen dump.
 * Execute cuts off the '#' comment, splits on spaces and tabs, skips blank lines and passes the
 * words to Run, which chooses by the first word. Any exception a command raises, such as a missing
 * word, a bad number or an unknown key, is caught and printed with the line, so the input loop
 * keeps going.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The typed commands: wait, key, hold, release, click, touch, drag, lift and show. '#' starts a
/// comment.
/// </summary>
public class Shell
{
    public void Execute(string line)
    {
        int hash = line.IndexOf('#');
        string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            Run(words);
        }
        catch (Exception e)
        {
            Console.WriteLine("? " + line.Trim() + ": " + e.Message);
        }
    }

    void Run(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                Host.Run(Number(w[1]));
                break;
            // The key is down for exactly one Host.Frame and up afterward; hold and release split
            // these two steps so a key can stay down across several waits.
            case "key":
                Host.SetKey(Key(w[1]), true);
                Host.Frame();
                Host.SetKey(Key(w[1]), false);
                break;
            case "hold":
                Host.SetKey(Key(w[1]), true);
                break;
            case "release":
                Host.SetKey(Key(w[1]), false);
                break;
            case "click":
                Click(w[1], w.Length > 2 ? w[2] : null);
                break;
            case "touch":
                Host.Pointer(Named(w[1]), PointerAction.Down, new Vector2(Number(w[2]), Number(w[3])));
                break;
            case "drag":
                Host.Pointer(Named(w[1]), PointerAction.Drag, new Vector2(Number(w[2]), Number(w[3])));
                break;
            case "lift":
                // Lifting needs no position; Vector2.zero only fills the argument.
                Host.Pointer(Named(w[1]), PointerAction.Up, Vector2.zero);
                break;
            case "show":
                foreach (string s in Host.Screen())
                {
                    Console.WriteLine(s);
                }
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    static float Number(string s)
    {
        // The invariant culture makes "0.5" parse the same under any system locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static KeyCode Key(string s)
    {
        // The case-insensitive parse makes "space" and "Space" the same key; an unknown name
        // throws and Execute reports it.
        return (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
    }

    static GameObject Named(string name)
    {
        // GameObject.Find only sees active objects, hence the wording of the error.
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            throw new ArgumentException("no active object " + name);
        }
        return go;
    }

    /// <summary>
    /// Calls a public handler as a UI button bound to it would: a RectTransform parameter gets the
    /// button (the object named after the method, else the component's own). A button that a tap
    /// can't reach refuses the click.
    /// </summary>
    static void Click(string target, string arg)
    {
        // The target splits at the last dot, so "X.Y.Z" gives type "X.Y" and method "Z"; with no
        // dot, dot is -1 and Substring throws.
        int dot = target.LastIndexOf('.');
        // The type is searched in the assembly that holds CarBase, and passing true makes GetType
        // throw when it is absent.
        Type type = typeof(CarBase).Assembly.GetType(target.Substring(0, dot), true);
        MonoBehaviour component = null;
        // The first active and enabled instance of the type receives the call.
        foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (type.IsInstanceOfType(mb) && mb.isActiveAndEnabled)
            {
                component = mb;
                break;
            }
        }
        if (component == null)
        {
            throw new ArgumentException("no active " + type.Name);
        }
        string method = target.Substring(dot + 1);
        Transform button = null;
        // Inactive children are searched too, and the last RectTransform named after the method
        // wins.
        foreach (RectTransform r in component.GetComponentsInChildren<RectTransform>(true))
        {
            if (r.name == method)
            {
                button = r;
            }
        }
        // When nothing is named after the method, no reachability check is made.
        if (button != null && !Host.Reachable(button.gameObject))
        {
            throw new ArgumentException(method + " can't be reached");
        }
        MethodInfo m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        // Only one-parameter handlers receive a value; with no parameters the array is empty.
        if (ps.Length == 1)
        {
            Type p = ps[0].ParameterType;
            if (p == typeof(RectTransform))
            {
                values[0] = button ?? component.transform;
            }
            else
            {
                // The third word is converted to the parameter type, so "X.Y 3" passes 3 to an int
                // parameter; with no third word, arg is null.
                values[0] = Convert.ChangeType(arg, p, CultureInfo.InvariantCulture);
            }
        }
        m.Invoke(component, values);
    }
}
