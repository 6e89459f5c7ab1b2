/*
 * Makes a ragdoll hop at random. While a downward ray finds ground within one unit, a timer builds
 * up; once it passes two seconds, every child Rigidbody gets the same impulse and a sound plays.
 */
using UnityEngine;

public class DummyController : MonoBehaviour
{
    [Header("KINEMATIC SETTINGS")]
    [SerializeField] private float force = 40;
    [SerializeField] private Rigidbody[] rbs;
    [SerializeField] private LayerMask groundLayer;
    [SerializeField] private AudioSource jumpSound;

    private float forceTime = 2f;//every 2 seconds the body gonna jump
    private float forceTimer;

    private bool grounded;
    //start function
    private void Start()
    {
        rbs = GetComponentsInChildren<Rigidbody>();
    }
    //update function
    private void Update()
    {
        grounded = Physics.Raycast(transform.position, -Vector3.up, 1, groundLayer);
        if (grounded)
        {
            forceTimer += Time.deltaTime;
            // The timer only advances while grounded and is not reset in the air, so airborne time
            // pauses the count rather than restarting it.
            if(forceTimer > forceTime)
            {
                float forceX = Random.Range(-1f, 1f);
                // The vertical factor starts at 0.3, so every hop goes upward; with force 40 the
                // sideways push is at most 40 either way.
                float forceY = Random.Range(0.3f, 1f);
                Debug.Log(forceX + ", " + forceY);
                foreach (Rigidbody rb in rbs)
                {
                    rb.AddForce(new Vector3(forceX * force, forceY * force, 0), ForceMode.Impulse);
                }
                jumpSound.Play();
                forceTimer = 0;
            }
        }
    }
}
