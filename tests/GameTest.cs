using System;
using System.IO;
using UnityEngine;
using Xunit;

// Singletons and Time.timeScale are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the start's scene afresh and reads what the game logged.</summary>
public abstract class GameTest
{
    protected readonly Host host = new Host();
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(log);
        host.Load();
    }

    protected GameScene scene => host.Scene;
    protected GameManager game => GameManager.Instance;
    protected UIManager screens => UIManager.Instance;

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
            host.Run(command);
    }

    /// <summary>Sets the speed at the start of each frame, for that many seconds of frames.</summary>
    protected void Hold(float speed, float seconds)
    {
        for (int frame = (int)Math.Round(seconds / Host.Frame); frame > 0; frame--)
        {
            game.currentSpeed = speed;
            EngineLoop.Step(Host.Frame);
        }
    }
}
