/*
 * The movement state used while the player sits in a cannon: a jump fires the player out along the
 * cannon's up axis.
 */
using Cinemachine;
using UnityEngine;

public class InCannon : MovementState
{
    public override void Jump(float[] jumpDir)
    {
        playerController.transform.position = playerController.cannon.muzzlePos.position;
        playerController.mesh.enabled = true;
        playerController.characterRB.isKinematic = false;
        
        playerController.cannon.UnloadPlayer();
        
        playerController.ResetVelocity();
        
        // Velocity is reset before the impulse, so each ragdoll body leaves along the barrel at
        // cannonForce divided by its mass, whatever it was doing before.
        for (int i = 0; i < playerController.ragdollRBs.Length; i++)
        {
            playerController.ragdollRBs[i].AddForce(playerController.cannon.transform.up * playerController.cannon.cannonForce, ForceMode.Impulse);
        }
        
        // The cannon is cleared only after its muzzle, force and direction have been read.
        playerController.cannon = null;
        playerController.vrCam.Follow = playerController.gameObject.transform;
        
        playerController.ChangeStatus(Status.InAir);
        
        Handheld.Vibrate();
    }

    public override void Check()
    {
        if (playerController.playerStatus == Status.InCannon)
        {
            // The double minus adds the vector, so the green line runs from the player to a point
            // cannonForce units along the barrel.
            Debug.DrawLine(playerController.transform.position, playerController.cannon.transform.position - -playerController.cannon.transform.up * playerController.cannon.cannonForce, Color.green);
        }
    }
}
