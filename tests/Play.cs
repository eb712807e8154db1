using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Opens a scene from the host's builders on a fresh engine and drives it as the host does.
/// </summary>
public static class Play
{
    static bool registered;

    public static void Open(string scene)
    {
        Runner.Reset();
        Host.ResetInput();
        FacebookAndroid.Reset();
        Everyplay.Reset();
        Params.LevelSelection = false;
        if (!registered)
        {
            Scenes.Register();
            registered = true;
        }
        Runner.LoadScene(scene);
        Runner.Step();
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Execute(command);
        }
    }

    public static GameObject Find(string name)
    {
        return Host.Find(name);
    }

    public static T Get<T>(string name) where T : Component
    {
        return Host.Find(name).GetComponent<T>();
    }

    public static bool Active(string name)
    {
        GameObject found = Host.Find(name);
        return found != null && found.activeInHierarchy;
    }

    /// <summary>
    /// What the game prints while the commands run.
    /// </summary>
    public static string Output(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Do(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
