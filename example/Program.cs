// The host's part: loads a scene, feeds it pointer input read from standard input, runs frames and
// prints what the scene shows.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        EngineHost.LoadScene(args.Length > 0 ? args[0] : "Menu");
        // The first frame starts the scene's scripts, as before any touch reaches them.
        EngineHost.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Split('#')[0].Trim();
            if (line.Length > 0)
                Run(line);
        }
    }

    static float Arg(string[] words, int i) => float.Parse(words[i], CultureInfo.InvariantCulture);

    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "down": EngineHost.Press(Arg(words, 1), Arg(words, 2)); break;
            case "move": EngineHost.Move(Arg(words, 1), Arg(words, 2)); break;
            case "up": EngineHost.Release(); break;
            case "wait": EngineHost.Run(Arg(words, 1)); break;
            case "click": Click(line.Substring(6).Trim()); break;
            case "show": Show(); break;
            default: Console.WriteLine($"unknown command: {line}"); break;
        }
    }

    static void Click(string text)
    {
        var button = EngineHost.Objects.Select(go => go.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.isActiveAndEnabled && (b.name == text || b.GetComponentInChildren<TextMeshProUGUI>()?.text == text));
        if (button == null)
            Console.WriteLine($"no active button {text}");
        else if (!EngineHost.Click(button))
            Console.WriteLine($"button {text} is not interactable");
    }

    static void Show()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}");
        var player = GameObject.FindGameObjectWithTag("Player")?.GetComponent<PlayerController>();
        if (player != null)
        {
            var p = player.transform.position;
            Console.WriteLine($"player {player.playerStatus} side {player.side} at ({p.x:F2}, {p.y:F2}) lives {player.playerLives}");
        }
        var levelManager = EngineHost.Objects.Select(go => go.GetComponent<LevelManager>()).FirstOrDefault(l => l != null);
        if (levelManager != null)
            Console.WriteLine($"coins {levelManager.coinsCollected}");
        Console.WriteLine($"saved level {PlayerPrefs.GetInt("level")}");
        var canvases = EngineHost.Objects.Where(go => go.activeInHierarchy && (go.GetComponent<Canvas>() != null || go.GetComponent<CanvasController>() != null));
        Console.WriteLine($"canvases {string.Join(", ", canvases.Select(go => go.name))}");
        foreach (var text in EngineHost.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<TextMeshProUGUI>()).Where(t => t != null))
        {
            var p = text.transform.position;
            Console.WriteLine($"text \"{text.text}\" at ({p.x:F0}, {p.y:F0})");
        }
    }
}
