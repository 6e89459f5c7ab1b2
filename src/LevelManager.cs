using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the level's coins, saves progress and loads levels.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public delegate void CoinEvent(int amount);

    [HideInInspector] public PlayerController currentPlayer;
    public int coinsCollected;

    public CoinEvent OnCoinCollected;

    // Subscribed before the HUD, so the count has grown when the HUD reads it.
    private void OnEnable()
    {
        OnCoinCollected += AddCoins;
    }

    private void OnDisable()
    {
        OnCoinCollected -= AddCoins;
    }

    private void AddCoins(int amount)
    {
        coinsCollected += amount;
    }

    public void SaveLevel(int levelID)
    {
        PlayerPrefs.SetInt("level", levelID);
    }

    public void LoadLevel(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
