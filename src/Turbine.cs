/*
 * Spins the fan in proportion to windForce and pushes bodies along its up axis while they stay in
 * the trigger.
 */
using UnityEngine;

public class Turbine : MonoBehaviour
{
    [SerializeField] private Transform fanObject;
    [SerializeField] private float windForce;
    
    private void Update()
    {
        fanObject.Rotate(0.0f,0.0f, 50.0f * windForce * Time.deltaTime);
    }
    
    private void OnTriggerStay(Collider other)
    {
        // Ragdoll parts and the root are skipped, and Acceleration mode pushes every other body
        // the same amount regardless of its mass.
        if (!other.CompareTag("Ragdoll") && !other.CompareTag("Root"))
        {
            other.attachedRigidbody.AddForce(transform.up * windForce, ForceMode.Acceleration);
        }
    }
}
