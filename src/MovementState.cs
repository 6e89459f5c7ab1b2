/*
 * Base class for the player's movement states. Each state holds the player and turns a two-element
 * jump direction into an impulse on the ragdoll bodies.
 */
using UnityEngine;

public abstract class MovementState : MonoBehaviour
{
    public Status movementState;
    public PlayerController playerController;

    public Vector3 force;
    public float[] _jumpDir = new float[2];

    public abstract void Check();
    
    public virtual Vector3 Force
    {
        get
        {
            // Each axis scales its own jump force. For example, direction {0.5, 1} with a
            // horizontal force of 10 and a vertical force of 20 gives (5, 20, 0).
            return new Vector3(playerController.jumpForceHorizontal * _jumpDir[0], playerController.jumpForceVertical * _jumpDir[1], 0);
        }
        set => force = value;
    }
    
    public virtual void Jump(float[] jumpDir)
    {
        playerController.OnJump?.Invoke();
        _jumpDir = jumpDir;

        Debug.Log($"{movementState} Jump");

        for (int i = 0; i < playerController.ragdollRBs.Length - 1; i++)
        {
            playerController.ResetVelocity();
            
            playerController.ragdollRBs[i].AddForce(Force, ForceMode.Impulse);
        }
        
        playerController.ChangeStatus(Status.InAir);
    }
}
