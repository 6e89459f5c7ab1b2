// The host's part: the example's scenes, built in code from the prefab builders, and the layer
// settings of the project.
using UnityEngine;

public static class Scenes
{
    public static readonly Vector3 Start = new Vector3(0, 1, 0);

    public static void Register()
    {
        Physics.IgnoreLayerCollision(Prefabs.PlayerLayer, Prefabs.PlayerLayer);
        Physics.IgnoreLayerCollision(Prefabs.PlayerLayer, Prefabs.GrappleLayer);
        EngineHost.RegisterScene("Level 1", Level1);
        EngineHost.RegisterScene("Level 2", Level2);
        EngineHost.RegisterScene("Level 3", Level3);
    }

    /// <summary>The parts every level has, with a finish leading to the next scene; the level's solid colliders go under the obstacles.</summary>
    public static LevelManager Level(int levelID, string nextScene, out GameObject obstacles)
    {
        var levelManager = Prefabs.LevelManager();
        var player = Prefabs.Player(Start, levelManager);
        var joystick = Prefabs.Joystick();
        Prefabs.Camera(player);
        obstacles = new GameObject("Obstacles");
        Prefabs.TrajectoryDrawer(player, joystick, obstacles);
        var hud = Prefabs.Hud(player, levelManager);
        Prefabs.Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 4), Prefabs.GroundLayer, obstacles.transform);
        Prefabs.Finish(new Vector3(16, 2, 0), levelID, nextScene, levelManager, hud);
        return levelManager;
    }

    static void Level1()
    {
        var levelManager = Level(1, "Level 2", out var obstacles);
        Prefabs.Coin(new Vector3(3, 3, 0), levelManager);
        Prefabs.Coin(new Vector3(-2, 2.5f, 0), levelManager);
        Prefabs.Spikes(new Vector3(10, 0.25f, 0), new Vector3(2, 0.5f, 4));
        Prefabs.Box("Wall", new Vector3(-4.5f, 5, 0), new Vector3(1, 10, 4), Prefabs.WallLayer, obstacles.transform);
    }

    static void Level2()
    {
        Level(2, "Level 3", out var obstacles);
    }

    static void Level3()
    {
        Level(3, "Menu", out var obstacles);
    }
}
