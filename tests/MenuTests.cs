/*
 * Opens the Menu scene and clicks buttons found by their label text. Tests check which canvases
 * are active, how level icons are locked by the saved "level" value and split into pages, and how
 * a press, move and release swipes between them. Other tests load scenes from the dev buttons and
 * try an unknown scene name. The last test builds its own UI scene inside a test to time each
 * UIAnimator tween.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Lists the names of active canvas controllers in object order.
    /// </summary>
    static List<string> ActiveCanvases => EngineHost.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<CanvasController>()).Where(c => c != null).Select(c => c.name).ToList();
    /// <summary>
    /// The requirement above 0 keeps only the level icons among the level select buttons.
    /// </summary>
    static List<LevelSelectButton> Icons => EngineHost.Objects.Select(go => go.GetComponent<LevelSelectButton>()).Where(b => b != null && b.levelRequirement > 0).ToList();
    /// <summary>
    /// Last picks the most recently listed match, so a label shared by two active buttons resolves
    /// to the later one.
    /// </summary>
    static Button ButtonLabelled(string text) => EngineHost.Objects.Select(go => go.GetComponent<Button>()).Last(b => b != null && b.isActiveAndEnabled && b.GetComponentInChildren<TMPro.TextMeshProUGUI>().text == text);

    static void OpenMenu(string click)
    {
        EngineHost.LoadScene("Menu");
        // One frame lets the menu set itself up before any click, and 0.1 s lets the switch
        // settle.
        EngineHost.Frame();
        if (click != null)
            EngineHost.Click(ButtonLabelled(click));
        EngineHost.Run(0.1f);
    }

    [Fact]
    public void LevelSelectBuildsPagesOfIconsLockedBySavedProgressAndSwipes()
    {
        OpenMenu("Levels");
        Assert.Equal(new[] { true, false, false }, Icons.Select(i => i.GetComponent<Button>().interactable));
        // Saving 1 unlocks Level 2; reopening the menu rebuilds the icons from the saved value.
        PlayerPrefs.SetInt("level", 1);
        OpenMenu("Levels");
        var icons = Icons;
        Assert.Equal(new[] { "Level 1", "Level 2", "Level 3" }, icons.Select(i => i.levelText.text));
        Assert.Equal(new[] { true, true, false }, icons.Select(i => i.GetComponent<Button>().interactable));
        Assert.Equal(new[] { false, false, true }, icons.Select(i => i.lockedSprite.enabled));
        Assert.Equal(new[] { "Page-1", "Page-1", "Page-2" }, icons.Select(i => i.transform.parent.name));

        var holder = icons[0].transform.parent.parent;
        Assert.True(icons[1].transform.position.x - icons[0].transform.position.x >= 400);
        // Each pair is a swipe from x 800 and the page holder's expected x. A move of 50 to the
        // right snaps back to 0, and a move of 500 to the left goes to page 2 at -1080. Repeating
        // it stays at -1080, and a move of 300 to the right returns to 0. An icon counts as on
        // screen when its x is within 540 of the centre.
        foreach (var (to, x) in new[] { (850f, 0f), (300f, -1080f), (300f, -1080f), (1100f, 0f) })
        {
            EngineHost.Press(800, 900);
            EngineHost.Frame();
            EngineHost.Move(to, 900);
            Release(0.5f);
            Assert.Equal(x, holder.localPosition.x, 1);
            Assert.Equal(new[] { x == 0, x == 0, x != 0 }, icons.Select(i => Mathf.Abs(i.transform.position.x) < 540));
        }

        // The locked Level 3 icon loads nothing; Level 2 is unlocked and loads.
        EngineHost.Click(ButtonLabelled("Level 3"));
        EngineHost.Frame();
        Assert.Equal("Menu", Scene);
        EngineHost.Click(ButtonLabelled("Level 2"));
        EngineHost.Frame();
        Assert.Equal("Level 2", Scene);
    }

    [Fact]
    public void CanvasSwitchButtonsShowTheirCanvasesAndUniversalStays()
    {
        OpenMenu(null);
        Assert.Equal(new[] { "MainMenu", "Universal" }, ActiveCanvases);
        EngineHost.Click(ButtonLabelled("Levels"));
        EngineHost.Frame();
        Assert.Equal(new[] { "LevelSelect", "Universal" }, ActiveCanvases);
        // Back switches at once, with no frame needed in between.
        EngineHost.Click(ButtonLabelled("Back"));
        Assert.Equal(new[] { "MainMenu", "Universal" }, ActiveCanvases);

        EngineHost.Click(ButtonLabelled("Play"));
        EngineHost.Frame();
        Assert.Equal("Level 1", Scene);
    }

    [Fact]
    public void DevButtonsLoadTheirLevelAndAnUnknownSceneChangesNothing()
    {
        OpenMenu("Dev Level 3");
        Assert.Equal("Level 3", Scene);

        // A devUI is added to the finish object only so there is an instance. Loading an
        // unregistered name logs an error and leaves Level 3 active.
        EngineHost.Objects.Select(go => go.GetComponent<LevelFinish>()).First(f => f != null).gameObject.AddComponent<devUI>().LoadLevel("Level 9");
        EngineHost.Frame();
        Assert.Contains("[error] Scene 'Level 9' couldn't be loaded", Output);
        Assert.Equal("Level 3", Scene);
    }

    [Fact]
    public void UIAnimatorTweensShowAndHideTheirObjects()
    {
        GameObject panel = null;
        // The builder runs at load time and sets panel through the closure.
        EngineHost.RegisterScene("UI", () =>
        {
            var canvas = Prefabs.Canvas("Canvas");
            panel = Prefabs.UI("Panel", canvas.transform, Vector2.zero, new Vector2(200, 100));
            panel.AddComponent<CanvasGroup>();
        });
        EngineHost.LoadScene("UI");
        var group = panel.GetComponent<CanvasGroup>();

        // A linear 0.2 s pop-up sits between 0.3 and 0.7 halfway through and ends exactly at scale
        // one.
        UIAnimator.PopUp(panel, Ease.Linear, 0.2f);
        EngineHost.Run(0.1f);
        Assert.InRange(panel.transform.localScale.x, 0.3f, 0.7f);
        EngineHost.Run(0.15f);
        Assert.Equal(Vector3.one, panel.transform.localScale);

        UIAnimator.PopOut(panel, Ease.OutQuad, 0.2f);
        EngineHost.Run(0.25f);
        Assert.False(panel.activeSelf);
        Assert.Equal(Vector3.zero, panel.transform.localScale);

        // MoveIn from the right places the panel at x 640 before the first frame, then brings it
        // to 0.
        UIAnimator.MoveIn(panel, Ease.InBounce, 0.2f, UIDirections.Right);
        Assert.Equal(640f, panel.transform.localPosition.x);
        EngineHost.Run(0.25f);
        Assert.True(panel.activeSelf);
        Assert.Equal(0f, panel.transform.localPosition.x);

        UIAnimator.MoveOut(panel, Ease.Linear, 0.2f, UIDirections.Left);
        EngineHost.Run(0.1f);
        Assert.InRange(panel.transform.localPosition.x, -400f, -200f);
        EngineHost.Run(0.15f);
        Assert.False(panel.activeSelf);
        Assert.Equal(Vector3.zero, panel.transform.position);

        panel.SetActive(true);
        // Passing the canvas still moves the panel out downward, halfway between -700 and -300.
        UIAnimator.MoveOut(panel, Ease.Linear, 0.2f, UIDirections.Down, panel.GetComponentInParent<Canvas>());
        EngineHost.Run(0.1f);
        Assert.InRange(panel.transform.localPosition.y, -700f, -300f);
        EngineHost.Run(0.15f);
        Assert.False(panel.activeSelf);

        UIAnimator.FadeIn(group, Ease.Linear, 0.8f, 0.2f);
        // FadeIn starts from 0 at once and stops at the given 0.8; FadeOut to 0 also hides the
        // panel.
        Assert.Equal(0f, group.alpha);
        EngineHost.Run(0.25f);
        Assert.Equal(0.8f, group.alpha, 3);
        UIAnimator.FadeOut(group, Ease.Linear, 0.2f);
        EngineHost.Run(0.25f);
        Assert.Equal(0f, group.alpha);
        Assert.False(panel.activeSelf);

        UIAnimator.FadeIn(group, Ease.Linear, 0.8f, 0.2f);
        EngineHost.Run(0.25f);
        UIAnimator.FadeOut(group, Ease.Linear, 0.2f);
        EngineHost.Run(0.1f);
        // A fade-in started while a fade-out is under way leaves the panel shown at 0.8, with no
        // late hide from the interrupted fade.
        UIAnimator.FadeIn(group, Ease.Linear, 0.8f, 0.2f);
        EngineHost.Run(0.25f);
        Assert.True(panel.activeSelf);
        Assert.Equal(0.8f, group.alpha, 3);
    }
}
