/*
 * Spawns the hold particle effect at the player's position whenever the PlayerController raises
 * OnHoldObject.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerController))]
public class ParticleController : MonoBehaviour
{
    public ParticleSystem holdParticleSystem;

    private PlayerController playerController;
    void Awake()
    {
        playerController = GetComponent<PlayerController>();
    }

    void OnEnable()
    {
        // Awake runs before OnEnable, so the controller is already set here, and the OnDisable
        // pairing keeps exactly one handler while enabled.
        playerController.OnHoldObject += HoldParticleTrigger;
    }
    
    void OnDisable()
    {
        playerController.OnHoldObject -= HoldParticleTrigger;
    }
        
    
    void HoldParticleTrigger()
    {
        Instantiate(holdParticleSystem, transform.position, Quaternion.identity);
    }
}
