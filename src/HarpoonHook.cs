/*
 * The harpoon's projectile: it times each shot, asks the harpoon to reel it in two seconds after
 * firing, and grabs the player on contact. Harpoon sets the harpoon field right after spawning the
 * hook, and the two classes share state through harpoonShot and caughtPlayer.
 */
using UnityEngine;

public class HarpoonHook : MonoBehaviour
{
    [HideInInspector]
    public Harpoon harpoon;
    private float pullTime = 2.0f;
    public Rigidbody hookRb;
    private float pullTimer;
    private float distanceToPlayer;

    private void OnEnable()
    {
        if (hookRb == null)
        {
            hookRb = GetComponent<Rigidbody>();
        }
    }

    private void Update()
    {
        if (harpoon.harpoonShot)
        {
            pullTimer += Time.deltaTime;
            if (pullTimer > pullTime)
            {
                harpoon.PullHookHandler();
                // One pull a shot: the timer starts again only once the hook is reloaded.
                pullTimer = float.NegativeInfinity;
                return;
            }
        }
        else
        {
            pullTimer = 0.0f;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // Any collision stops the hook where it struck by making it kinematic.
        hookRb.isKinematic = true;
               
        Debug.Log("Hit: " + other.collider.tag);

        if (other.collider.CompareTag("Player") || other.collider.CompareTag("Ragdoll") || other.collider.CompareTag("Root"))
        {
            Debug.Log("Hit player!");
            harpoon.caughtPlayer = true;
            
            transform.position = other.transform.position;
            GetComponent<SphereCollider>().enabled = false;
        }
    }
}
