/*
 * Builds the level-select pages at runtime. Start measures the holder panel and icon template to
 * get icons per page and the page count, then reads saved progress. LoadPanels clones a grid page
 * per count and fills it through LoadIcons, which numbers levels with the shared currentLevelCount
 * and locks those beyond saved progress plus one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelSelectUI : MonoBehaviour
{
    [Header("SETTINGS")]
    public int numberOfLevels = 9;

    [Header("COMPONENTS")]
    public GameObject levelHolder;
    public GameObject levelIcon;
    public GameObject thisCanvas;
    public Vector2 iconSpacing;

    private Rect panelDimensions;
    private Rect iconDimensions;

    private int amountPerPage;
    private int currentLevelCount;
    private int currentUnlockedLevels;

    [Header("DEPENDENCIES")]
    [SerializeField] LevelManager levelManager;


    // Start is called before the first frame update
    void Start()
    {
        panelDimensions = levelHolder.GetComponent<RectTransform>().rect;
        iconDimensions = levelIcon.GetComponent<RectTransform>().rect;

        // Each icon takes its width plus one spacing, and the panel gains one spacing because the
        // last column has none after it: a 1000-wide panel, 200-wide icons and spacing 50 give
        // floor(1050 / 250) = 4 columns.
        int columns = Mathf.FloorToInt((panelDimensions.width + iconSpacing.x) / (iconDimensions.width + iconSpacing.x));
        int rows = Mathf.FloorToInt((panelDimensions.height + iconSpacing.y) / (iconDimensions.height + iconSpacing.y));

        amountPerPage = rows * columns;

        // Rounded up so a partial last page is kept: 9 levels at 4 per page give 3 pages.
        int numberOfPanels = Mathf.CeilToInt((float)numberOfLevels / amountPerPage);

        // GetInt gives 0 when there is no saved progress, so only level 1 starts unlocked.
        currentUnlockedLevels = PlayerPrefs.GetInt("level");

        LoadPanels(numberOfPanels);
    }

    void LoadPanels(int numberOfPanels)
    {
        // The template copy is made before PageSwiper is added to levelHolder, so pages cloned
        // from it lack the swiper; the copy is destroyed after the loop.
        GameObject panel = Instantiate(levelHolder);
        var pageSwiper = levelHolder.AddComponent<PageSwiper>();
        pageSwiper.totalPages = numberOfPanels;

        for (int i = 1; i <= numberOfPanels; i++)
        {
            GameObject newPanel = Instantiate(panel);
            newPanel.transform.SetParent(thisCanvas.transform, false);
            newPanel.transform.SetParent(levelHolder.transform);
            newPanel.name = "Page-" + i;
            // Pages sit side by side, one panel width apart: page 3 starts at 2 × width.
            newPanel.GetComponent<RectTransform>().localPosition = new Vector2(panelDimensions.width * (i - 1), 0);
            SetUpGrid(newPanel);

            int numberOficons;

            if (i == numberOfPanels)
            {
                // The last page takes what is left: with 9 levels at 4 per page, 8 are already
                // placed, so it gets 1.
                numberOficons = (numberOfLevels) - (currentLevelCount);
            }
            else
            {
                numberOficons = amountPerPage;
            }
            LoadIcons(numberOficons, newPanel);
        }
        Destroy(panel);
    }

    private void SetUpGrid(GameObject panel)
    {
        GridLayoutGroup grid = panel.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(iconDimensions.width, iconDimensions.height);
        grid.childAlignment = TextAnchor.MiddleCenter;
        grid.spacing = iconSpacing;
    }

    private void LoadIcons(int numberOficons, GameObject parentObject)
    {
        for (int i = 0; i < numberOficons; i++)
        {
            // Incremented before use, so levels count from 1 and keep counting across pages.
            currentLevelCount++;
            GameObject newIcon = Instantiate(levelIcon);
            newIcon.transform.SetParent(thisCanvas.transform, false);
            newIcon.transform.SetParent(parentObject.transform);
            newIcon.name = "Level-" + i;

            var button = newIcon.GetComponent<LevelSelectButton>();
            button.levelRequirement = currentLevelCount;
            button.levelSelectUI = this;

            // The level after the saved one is unlocked too: a saved value of 1 unlocks levels 1 and 2.
            if (PlayerPrefs.GetInt("level") + 1 >= button.levelRequirement)
            {
                button.levelUnlocked = true;
            }
            else
            {
                button.levelUnlocked = false;
            }

            // Locked icons can't be clicked and show the lock image; unlocked ones hide it.
            button.GetComponent<Button>().interactable = button.levelUnlocked;
            button.lockedSprite.enabled = !button.levelUnlocked;

            TextMeshProUGUI buttonText = newIcon.GetComponentInChildren<TextMeshProUGUI>();
            buttonText.SetText("Level " + currentLevelCount.ToString());

        }
    }
}
