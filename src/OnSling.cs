/*
 * Sling movement state. A jump always raises OnJump, but it only acts while on a rope: it
 * detaches, pushes the ragdoll bodies with the base class's Force, and switches to InAir. Check
 * does nothing.
 */
using UnityEngine;

public class OnSling : MovementState
{  
    public override void Jump(float[] jumpDir)
    {
        playerController.OnJump?.Invoke();

        _jumpDir = jumpDir;
        if (playerController.isOnRope)
        {
            playerController.DeconnectFromRope();
            // The last ragdoll body is skipped, as in MovementState.Jump.
            for (int i = 0; i < playerController.ragdollRBs.Length - 1; i++)
            {
                playerController.ragdollRBs[i].AddForce(Force, ForceMode.Impulse);
            }
            playerController.ChangeStatus(Status.InAir);
        }
    }
    public override void Check()
    {

    }
}
