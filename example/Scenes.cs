// The host's part: the example's scenes, built in code from the prefab builders, and the layer
// settings of the project.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static readonly Vector3 Start = new Vector3(0, 1, 0);

    public static void Register()
    {
        Physics.IgnoreLayerCollision(Prefabs.PlayerLayer, Prefabs.PlayerLayer);
        Physics.IgnoreLayerCollision(Prefabs.PlayerLayer, Prefabs.GrappleLayer);
        EngineHost.RegisterScene("Menu", Menu);
        EngineHost.RegisterScene("Level 1", Level1);
        EngineHost.RegisterScene("Level 2", Level2);
        EngineHost.RegisterScene("Level 3", Level3);
    }

    static CanvasController MenuCanvas(CanvasType type, Transform parent)
    {
        var controller = Prefabs.UI(type.ToString(), parent, Vector2.zero, new Vector2(1080, 1920)).AddComponent<CanvasController>();
        controller.canvasType = type;
        return controller;
    }

    static void Switcher(string name, Transform parent, Vector2 position, CanvasType type)
    {
        Prefabs.Button(name, parent, position, name).gameObject.AddComponent<CanvasSwitcher>().desiredCanvasTypes = new List<CanvasType> { type };
    }

    /// <summary>The menu: main menu, level select with two icons a page, and the dev buttons that stay.</summary>
    static void Menu()
    {
        var levelManager = Prefabs.LevelManager();
        var canvas = Prefabs.Canvas("Menu");
        Prefabs.Set(canvas.gameObject.AddComponent<CanvasManager>(), "initialCanvasTypes", new List<CanvasType> { CanvasType.MainMenu });

        var mainMenu = MenuCanvas(CanvasType.MainMenu, canvas.transform).transform;
        var play = Prefabs.Button("Play", mainMenu, new Vector2(0, 100), "Play");
        play.onClick.AddPersistentListener(play.gameObject.AddComponent<LevelSelectButton>(), "LoadScene", "Level 1");
        Switcher("Levels", mainMenu, new Vector2(0, -100), CanvasType.LevelSelect);

        var levelSelect = MenuCanvas(CanvasType.LevelSelect, canvas.transform);
        var levelSelectUI = levelSelect.gameObject.AddComponent<LevelSelectUI>();
        levelSelectUI.numberOfLevels = 3;
        levelSelectUI.thisCanvas = canvas.gameObject;
        levelSelectUI.levelHolder = Prefabs.UI("LevelHolder", levelSelect.transform, Vector2.zero, new Vector2(1080, 500));
        levelSelectUI.iconSpacing = new Vector2(50, 50);
        var icon = Prefabs.Button("LevelIcon", null, Vector2.zero, "");
        ((RectTransform)icon.transform).sizeDelta = new Vector2(400, 400);
        var iconButton = icon.gameObject.AddComponent<LevelSelectButton>();
        iconButton.levelText = icon.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        iconButton.lockedSprite = Prefabs.UI("Lock", icon.transform, Vector2.zero, new Vector2(80, 80)).AddComponent<Image>();
        icon.onClick.AddPersistentListener(iconButton, "LoadScene");
        EngineHost.MakePrefab(icon.gameObject);
        levelSelectUI.levelIcon = icon.gameObject;
        Prefabs.Set(levelSelectUI, "levelManager", levelManager);
        Switcher("Back", levelSelect.transform, new Vector2(0, -600), CanvasType.MainMenu);

        var universal = MenuCanvas(CanvasType.Universal, canvas.transform);
        var dev = universal.gameObject.AddComponent<devUI>();
        for (int i = 1; i <= 3; i++)
            Prefabs.Button("Dev" + i, universal.transform, new Vector2(-300 + 300 * i, 850), "Dev Level " + i).onClick.AddPersistentListener(dev, "LoadLevel", "Level " + i);
    }

    /// <summary>The parts every level has, with a finish leading to the next scene; the level's solid colliders go under the obstacles.</summary>
    public static LevelManager Level(int levelID, string nextScene, out GameObject obstacles, GameObject grapplePrefab = null)
    {
        var levelManager = Prefabs.LevelManager();
        var player = Prefabs.Player(Start, levelManager, grapplePrefab);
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
        Prefabs.Rope("Rope", new Vector3(3, 9, 0), 13, true).gameObject.AddComponent<Obi.ColorFromVelocity>();
        Prefabs.Rope("PhaseRope", new Vector3(-6, 14, 0), 5, false).gameObject.AddComponent<Obi.ColorFromPhase>();
        var randomizer = Prefabs.Rope("RandomRope", new Vector3(-8, 14, 0), 5, false).gameObject.AddComponent<Obi.ColorRandomizer>();
        randomizer.gradient.colors = new[] { Color.red, Color.blue };
        Prefabs.Cannon(new Vector3(-4.5f, 4, 0), 12);
        Prefabs.Cannon(new Vector3(-14, 4, 0), 12, new Vector3(-14, 4, 0), new Vector3(-20, 4, 0));
        Prefabs.Bouncer(new Vector3(8, 0.5f, 0), 32);
        Prefabs.Turbine(new Vector3(-7, 3, 0), 32);
    }

    static void Level3()
    {
        Level(3, "Menu", out var obstacles, Prefabs.Grapple());
        // The grapple holds on tagged surfaces only, neither ground nor untagged ones.
        Prefabs.Box("GrappleWall", new Vector3(-12.5f, 11, 0), new Vector3(1, 10, 4), Prefabs.WallLayer, obstacles.transform).tag = "Wall";
        Prefabs.Trampoline(new Vector3(-7, 0.5f, 0));
        Prefabs.DestructableBox(new Vector3(-9, 1, 0));
        Prefabs.Harpoon(new Vector3(9, 5, 0), 6);
        Prefabs.PracticeDummy(new Vector3(-16, 0.8f, 0));
    }
}
