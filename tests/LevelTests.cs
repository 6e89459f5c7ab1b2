/*
 * Plays Level 1 with drag jumps from the screen's middle and checks a coin pickup, spike damage
 * and the reload on the last life, and the finish sequence that saves progress and loads Level 2.
 * It reads the HUD and the printed lines. Jump here does not load anything, so each test loads the
 * level and waits a second itself.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Takes the first object that has an ingameUI, so a reloaded scene's new HUD is found again.
    /// </summary>
    static ingameUI Hud => EngineHost.Objects.Select(go => go.GetComponent<ingameUI>()).First(h => h != null);

    static void Jump(float dx, float dy, float wait)
    {
        Drag(540, 900, dx, dy);
        Release(wait);
    }

    [Fact]
    public void TouchingACoinCountsItOnTheHudAndSpawnsItsParticles()
    {
        Load("Level 1");
        EngineHost.Run(1);
        int coins = EngineHost.Objects.Count(go => go.name == "Coin");
        Jump(-100, -100, 1);

        Assert.Equal("1", Hud.coinText.text);
        Assert.Equal(coins - 1, EngineHost.Objects.Count(go => go.name == "Coin"));
        // The coin picked up sat at (3, 3), where its particles are printed.
        Assert.Contains("[particles] CoinParticles(Clone) at (3.00, 3.00)", Output);
    }

    [Fact]
    public void SpikesSendThePlayerBackAndCostALifeUntilTheLevelReloads()
    {
        var player = Load("Level 1");
        // Each pass loses one life: with 2 lives left, lifeSprites[1] turns red and lifeSprites[2]
        // stays white.
        for (int life = 2; life >= 1; life--)
        {
            EngineHost.Run(1);
            Jump(-100, -100, 2);
            Jump(-50, -50, 1);
            Assert.Equal(Scenes.Start, player.transform.position);
            Assert.Equal(life, player.playerLives);
            Assert.Equal(Color.red, Hud.lifeSprites[life - 1].color);
            Assert.Equal(Color.white, Hud.lifeSprites[life].color);
        }
        EngineHost.Run(1);
        Jump(-100, -100, 2);
        Jump(-50, -50, 1);

        // The third hit reloads the level, so a new player object with 3 lives is found.
        var reloaded = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        Assert.NotSame(player, reloaded);
        Assert.Equal(3, reloaded.playerLives);
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StayingInTheFinishFillsTheSliderThenFireworksSaveAndLoadTheNextLevel()
    {
        Load("Level 1");
        EngineHost.Run(1);
        Jump(-100, -100, 2);
        // This jump lands in the finish. After 1.5 s the slider is shown, centred and partly
        // filled.
        Jump(-106, -106, 1.5f);

        var hud = Hud;
        Assert.True(hud.sliderGO.activeSelf);
        Assert.Equal(0f, hud.sliderGO.transform.localPosition.x);
        Assert.InRange(hud.finishSlider.value, 0.1f, 0.9f);
        EngineHost.Run(2);
        Assert.Contains("[sound] FireworkSfx", Output);
        Assert.Contains("[particles] Fireworks(Clone) at (19.00, 5.00)", Output);
        Assert.Contains("[vibrate] default", Output);
        // Fireworks, sound and vibration come first; the level index is saved only 3 s later,
        // along with the load.
        Assert.Equal(0, PlayerPrefs.GetInt("level"));

        EngineHost.Run(3);
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
    }
}
