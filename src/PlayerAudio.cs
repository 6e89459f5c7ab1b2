/*
 * Plays the jump and hold sounds by subscribing to PlayerController's OnJump and OnHoldObject
 * while enabled. It unsubscribes when disabled, so a disabled object plays nothing.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerController))]
public class PlayerAudio : MonoBehaviour
{
    [SerializeField] private AudioSource jumpSfx, holdSfx;

    private PlayerController playerController;

    private void Awake()
    {
        playerController = GetComponent<PlayerController>();
    }

    private void OnEnable()
    {
        playerController.OnJump += PlayJumpSound;
        playerController.OnHoldObject += PlayHoldSfx;
    }

    private void OnDisable()
    {
        playerController.OnJump -= PlayJumpSound;
        playerController.OnHoldObject -= PlayHoldSfx;
    }

    private void PlayJumpSound() => jumpSfx.Play();
    private void PlayHoldSfx() => holdSfx.Play();
}
