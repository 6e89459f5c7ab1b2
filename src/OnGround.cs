/*
 * Ground movement state. Jumping is passed to the base class unless the player is in the air.
 * Check casts a ray down from the capsule center and switches the player to this state's status
 * after half a second of continuous contact.
 */
using UnityEngine;

public class OnGround : MovementState
{
    public float distanceToGround = .2f;
    private float groundedTime  = 0.5f;

    private float groundedTimer;
    private bool grounded;

    //Masks
    public LayerMask groundLayer;


    //Components
    private GameObject groundCannon;

    public override void Jump(float[] jumpDir)
    {
        if (playerController.playerStatus != Status.InAir)
            base.Jump(jumpDir);
    }

   
    public override void Check()
    {
        Vector3 position = transform.TransformPoint(playerController._collider.center);
        // Half the collider height plus 0.1 reaches just past the capsule bottom, so the ray only
        // hits ground under the feet; the public field is overwritten on every call.
        distanceToGround = playerController._collider.bounds.extents.y + .1f;
        RaycastHit hit;
        grounded = Physics.Raycast(position, -Vector3.up, out hit, distanceToGround, groundLayer);
        if (grounded)
        {
            groundedTimer += Time.deltaTime;
            if (groundedTimer > groundedTime)
            {
                playerController.SetSide(Side.Mid);
                // OnHoldObject fires on landing from any status other than Default, which plays
                // the hold sound and vibrates through its listeners.
                if (playerController.playerStatus != Status.Default)
                    playerController.OnHoldObject?.Invoke();
                // ChangeStatus ignores a repeat of the current status, so staying grounded raises
                // OnStatusChange only once.
                playerController.ChangeStatus(movementState);
                if (playerController.isOnWall)
                    playerController.isOnWall = false;
                groundedTimer = 0;
            }
        }
        else
        {
            // Leaving the ground clears the timer, so only continuous contact counts.
            groundedTimer = 0;
        }
    }
}
