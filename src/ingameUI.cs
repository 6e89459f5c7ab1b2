/*
 * Keeps the in-game HUD in step with the player and level, showing the scene name, coin count and
 * one life icon per remaining life. Awake hides the slider, finds the Player-tagged object if none
 * is assigned, and sets the player's lives to the icon count. OnEnable, which Unity runs after
 * Awake, subscribes to reset and coin events. levelManager is never looked up, so it must be
 * assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class ingameUI : MonoBehaviour
{
    public GameObject sliderGO;
    public Slider finishSlider;
    public TextMeshProUGUI coinText, sceneName;
    public Image[] lifeSprites;

    [Header("DEPENDENCIES")]
    [SerializeField] private PlayerController playerController;
    [SerializeField] private LevelManager levelManager;

    void Awake()
    {
        sliderGO.SetActive(false);
        if(playerController == null)
            playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

        sceneName.text = SceneManager.GetActiveScene().name;
        UpdateCoinUI(0);

        // Lives start equal to the number of icons, so each icon stands for one life.
        playerController.playerLives = lifeSprites.Length;

    }

    private void OnEnable() 
    {
        playerController.OnReset += UpdateLifeBar;
        levelManager.OnCoinCollected += UpdateCoinUI;
    }

    private void OnDisable() 
    {
        playerController.OnReset -= UpdateLifeBar;
        levelManager.OnCoinCollected -= UpdateCoinUI;
    }

    /// <summary>
    /// The event argument is ignored. The text is re-read from levelManager.coinsCollected.
    /// </summary>
    public void UpdateCoinUI(int _n)
    {
        coinText.text = levelManager.coinsCollected.ToString();
    }

    /// <summary>
    /// All icons are turned white, then the first playerLives icons turn red. For example, 3 icons
    /// and 2 lives give red, red, white.
    /// </summary>
    public void UpdateLifeBar()
    {
        for (int i = 0; i < lifeSprites.Length; i++)
        {
            lifeSprites[i].color = Color.white;
        }

        for (int i = 0; i < playerController.playerLives; i++)
        {
            lifeSprites[i].color = Color.red;
        }
    }
}
