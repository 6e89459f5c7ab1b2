/*
 * Ends a level once the player has stayed inside the goal trigger long enough. The time spent
 * inside fills a UI slider. On completion, fireworks, sound and vibration play, and the next scene
 * loads three seconds later.
 */
using DG.Tweening;
using UnityEngine;

public class LevelFinish : MonoBehaviour
{
    [SerializeField] private int currentLevelID;
    [SerializeField] private AudioSource fireworkSfx;
    
    [Header("DEPENDENCIES")]
    [SerializeField] private LevelManager levelManager;

    [SerializeField] private ingameUI ingameUI;
    [SerializeField] private string sceneToLoad;

    [SerializeField] private Transform[] fireworkPositions;

    public ParticleSystem victoryParticleSystem;
    
    private float timeToNextLevel = 2.5f;
    private float timerToNextLevel;

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The slider panel slides in only while it is hidden, so repeated stay callbacks do
            // not restart its animation.
            if (ingameUI.sliderGO.activeSelf == false)
            {
                UIAnimator.MoveIn(ingameUI.sliderGO, Ease.InBounce, 0.2f, UIDirections.Right);
            }
            
            timerToNextLevel += Time.deltaTime;

            // For example, with timeToNextLevel at 2.5, a stay of 1.25 seconds shows the slider
            // half full.
            ingameUI.finishSlider.value = timerToNextLevel / timeToNextLevel;

            if (timerToNextLevel > timeToNextLevel)
            {
                Handheld.Vibrate();
                fireworkSfx.Play();
                
                LaunchFireWorks();
                Invoke(nameof(LoadNextLevel), 3.0f);

                // Setting the timer to -10 keeps the finish from firing again on the next frames:
                // it would need 12.5 more seconds to pass the threshold, well after the
                // three-second load.
                timerToNextLevel = -10.0f;
            }
        }
    }

    /// <summary>
    /// Leaving before the finish starts the stay over; after it the timer stays below zero.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && timerToNextLevel > 0)
        {
            timerToNextLevel = 0.0f;
        }
    }

    private void LaunchFireWorks()
    {
        for (int i = 0; i < fireworkPositions.Length; i++)
        {
            Instantiate(victoryParticleSystem, fireworkPositions[i].position, victoryParticleSystem.transform.rotation);
        }
    }

    void LoadNextLevel()
    {
        //load next level
        if (PlayerPrefs.GetInt("level") < currentLevelID)
        {
            // Progress is saved only when this level is higher than the stored one, so replaying
            // an earlier level never lowers it.
            levelManager.SaveLevel(currentLevelID);
        }
        levelManager.LoadLevel(sceneToLoad);
    }
}
