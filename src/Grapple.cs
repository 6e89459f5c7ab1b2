using UnityEngine;

public class Grapple : MonoBehaviour
{
    [HideInInspector]
    public GrappleBelt belt;
    [SerializeField] public Rigidbody grappleRb;
    
    void OnEnable()
    {
        if (grappleRb == null)
        {
            grappleRb = GetComponent<Rigidbody>();
        }
    }
   
    
    /// <summary>
    /// On a hit of a tagged surface other than the ground, the grapple freezes in place and pulls
    /// the player to the spot.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        if (!other.collider.CompareTag("Ground") && !other.collider.CompareTag("Untagged"))
        {
            // hitPoint must be set before the pull starts, because the pull reads it.
            belt.hitPoint = transform.position;
            belt.PullToGrappleHandler();
            grappleRb.isKinematic = true;
            grappleRb.constraints = RigidbodyConstraints.FreezeAll;
        }
    }
}
