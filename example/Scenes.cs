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
    }

    /// <summary>The parts every level has; the level's solid colliders go under the obstacles.</summary>
    public static PlayerController Level(out GameObject obstacles)
    {
        var levelManager = Prefabs.LevelManager();
        var player = Prefabs.Player(Start, levelManager);
        var joystick = Prefabs.Joystick();
        Prefabs.Camera(player);
        obstacles = new GameObject("Obstacles");
        Prefabs.TrajectoryDrawer(player, joystick, obstacles);
        Prefabs.Hud(player, levelManager);
        Prefabs.Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 4), Prefabs.GroundLayer, obstacles.transform);
        return player;
    }

    static void Level1()
    {
        Level(out var obstacles);
        Prefabs.Box("Wall", new Vector3(-4.5f, 5, 0), new Vector3(1, 10, 4), Prefabs.WallLayer, obstacles.transform);
    }
}
