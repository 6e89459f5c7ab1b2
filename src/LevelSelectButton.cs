/*
 * Holds one level icon's lock state and loads scenes by name; the parameterless LoadScene uses the
 * label text read in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class LevelSelectButton : MonoBehaviour
{
    [HideInInspector] public bool levelUnlocked;
    [HideInInspector] public LevelSelectUI levelSelectUI;
    public TextMeshProUGUI levelText;
    public int levelRequirement;
    public Image lockedSprite;

    string sceneToLoad;

    // Start is called before the first frame update
    void Start()
    {
        if(levelText != null)
        {
            // Scenes loaded with no argument must be named exactly as this label reads.
            sceneToLoad = levelText.text;
        }
    }

    public void LoadScene()
    {
        SceneManager.LoadScene(sceneToLoad);
    }

    public void LoadScene(string _sceneToLoad)
    {
        SceneManager.LoadScene(_sceneToLoad);
    }
}
