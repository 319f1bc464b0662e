using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh run of the player's scene on its own save folder and reads the log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> log = new List<string>();
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Engine.PrintLogs = false;
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        log.Add(type == LogType.Exception ? "Exception: " + condition : condition);
    }

    /// <summary>
    /// Starts the game; setup runs on the loaded save before the scene is built.
    /// </summary>
    protected void Start(Action setup = null)
    {
        Program.Load(data, setup);
    }

    /// <summary>
    /// A player who has finished the tutorial.
    /// </summary>
    protected void StartPlaying(Action setup = null)
    {
        Start(() =>
        {
            GameController.SetGuideStep(3);
            GameController.SetGuideType(GuideType.FlowGuideComplete);
            setup?.Invoke();
        });
    }

    protected string Play(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            Program.Execute(command, output);
        }
        return output.ToString();
    }

    protected static GameObject Obj(string path)
    {
        GameObject o = Engine.Find(path.StartsWith("Canvas") || !path.Contains("/") ? path : "Canvas/" + path);
        Assert.True(o != null, "no object " + path);
        return o;
    }

    protected static string Text(string path)
    {
        return Obj(path).GetComponent<Text>().text;
    }

    protected static bool Active(string path)
    {
        return Obj(path).activeInHierarchy;
    }

    protected static void GiveMoney(BigInteger amount)
    {
        KLFrame.Observer.Send(null, UniEventType.OnUpdateMoney, amount);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.Reset(data);
        Directory.Delete(data, true);
    }
}
