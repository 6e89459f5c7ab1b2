using UnityEngine;

/// <summary>
/// Stronger fall and a 20-unit speed cap for a single rigidbody, applied every physics step.
/// </summary>
public class PhysicsModifier : MonoBehaviour
{
    //just to give some upgrade to our player
    //"Unity - Speedup Gravity jump : https://answers.unity.com/questions/639800/how-to-make-player-fall-faster-in-2d.html"
    [SerializeField] private Rigidbody rb;
    private void FixedUpdate()
    {
        GravityModifier();
        ClampVelocity();
    }

    void GravityModifier()
    {
        if (rb.velocity.y < 0)
            rb.velocity += (Vector3.up * Physics2D.gravity.y * 3 * Time.deltaTime);
    }

    void ClampVelocity()
    {
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, 20f);
    }
}
