using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine with the example's scenes registered, and reads what was printed.</summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(output);
        EngineHost.Reset();
        Scenes.Register();
    }

    public void Dispose() => Console.SetOut(console);

    protected string Output => output.ToString();

    protected static PlayerController Load(string scene)
    {
        EngineHost.LoadScene(scene);
        return GameObject.FindGameObjectWithTag("Player")?.GetComponent<PlayerController>();
    }

    /// <summary>Presses at (x, y), drags to (x + dx, y + dy) and holds for the given time.</summary>
    protected static void Drag(float x, float y, float dx, float dy, float hold = 0.3f)
    {
        EngineHost.Press(x, y);
        EngineHost.Move(x + dx, y + dy);
        EngineHost.Run(hold);
    }

    /// <summary>Loads the scene, waits a second, then jumps with a drag from the screen's middle.</summary>
    protected static PlayerController LoadAndJump(string scene, float dx, float dy, float wait)
    {
        var player = Load(scene);
        EngineHost.Run(1);
        Drag(540, 900, dx, dy);
        Release(wait);
        return player;
    }

    protected static void Release(float wait)
    {
        EngineHost.Release();
        EngineHost.Run(wait);
    }

    /// <summary>Releases and follows the flight for the given time: the line's points for that time lie on its path.</summary>
    protected static void ReleaseAlongTheLine(PlayerController player, float time)
    {
        var line = player.trajectoryDrawer.GetComponent<LineRenderer>();
        var points = Enumerable.Range(0, (int)(time / Time.fixedDeltaTime)).Select(line.GetPosition).ToList();
        var path = new List<Vector3>();
        EngineHost.Release();
        for (float t = 0; t < time + 0.05f; t += EngineHost.FrameTime)
        {
            EngineHost.Frame();
            path.Add(player.transform.position);
        }
        Assert.All(points, p => Assert.InRange(path.Min(q => Vector3.Distance(p, q)), 0f, 0.05f));
    }
}
