/*
 * When the player touches the spikes, the player is reset through ResetBuddy.
 */
using UnityEngine;

public class Spikes : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<PlayerController>().ResetBuddy();
        }
    }
}
