/*
 * Pushes whatever enters its trigger, except ragdoll parts and the root, along its up axis, and
 * puts a touching player into the air state with a sound.
 */
using UnityEngine;

public class Bouncer : MonoBehaviour
{
    [SerializeField] private AudioSource bounceSfx;
    
    [SerializeField] private float bounceForce = 15.0f;
    [SerializeField] private bool conserveMomentum = true;
    
    private void Update()
    {
        Debug.DrawLine(transform.position, transform.position + transform.up * bounceForce);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Ragdoll") && !other.CompareTag("Root"))
        {
            // Without momentum conservation the velocity is zeroed first, so every bounce leaves
            // at bounceForce divided by the body's mass.
            if (!conserveMomentum)
            {
                other.attachedRigidbody.velocity = Vector3.zero;
            }

            other.attachedRigidbody.AddForce(transform.up * bounceForce, ForceMode.Impulse);
        }

        if (other.CompareTag("Player"))
        {
            bounceSfx.Play();
            other.GetComponent<PlayerController>().ChangeStatus(Status.InAir);
        }
    }
}
