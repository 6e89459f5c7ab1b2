/*
 * Loads a scene by name in single mode, replacing the open scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class devUI : MonoBehaviour
{
    public void LoadLevel(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
