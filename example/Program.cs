using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Registers the scenes, loads level_menu (or the scene named as argument) and runs the typed
/// commands from standard input until it ends.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "level_menu";
        foreach (string arg in args)
        {
            if (arg == "--touch")
            {
                Scenes.TouchControls = true;
            }
            else
            {
                scene = arg;
            }
        }
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Host.Frame();

        var shell = new Shell();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            shell.Execute(line);
        }
        return 0;
    }
}
