/*
 * Lets the player grab an Obi rope on contact and let go of it again. The solver's collision event
 * finds a contact with the player's main Obi collider. ConnectToRope then switches the player to
 * the OnSling state and picks the nearest attachment, and ConnectRope passes that particle's
 * solver index to PlayerController.ConnectToRope. ConnectParticle later binds the attachment to
 * the player's left forearm. DeconnectAttachment lets go and starts a half-second cooldown during
 * which new grabs are ignored, and a player reset reloads the rope from its blueprint.
 */
using System.Collections;
using System.Collections.Generic;
using Obi;
using UnityEngine;

public class RopeController : MonoBehaviour
{
    [SerializeField] private bool accelerate;
    [SerializeField] private float acceleration = 2.0f;
    [SerializeField] private ObiRopeBlueprint ropeBlueprint;

    [HideInInspector] public ObiRope rope;
    [HideInInspector] public ObiSolver solver;
    
    [HideInInspector] public ObiParticleAttachment[] playerAttachments;
    private int connectedAttachmentIndex;

    [HideInInspector] public int controllerIndex;

    private bool isOnCooldown;

    private PlayerController playerController;

    private void OnEnable()
    {
        // These subscriptions rely on Awake having already filled playerController and solver,
        // because Awake runs before OnEnable on the same object.
        playerController.OnReset += ResetRope;
        solver.OnCollision += OnRopeContact;
    }

    private void OnDisable()
    {
        playerController.OnReset -= ResetRope;
        solver.OnCollision -= OnRopeContact;
    }

    /// <summary>
    /// A rope particle touching the player's main collider grabs the rope, at most once a step.
    /// </summary>
    void OnRopeContact(ObiSolver s, ObiSolver.ObiCollisionEventArgs e)
    {
        foreach (var contact in e.contacts)
        {
            // Only contacts with the player's main collider count, and the early return limits
            // each collision event to a single grab.
            if (contact.bodyB == playerController.mainObiCollider)
            {
                ConnectToRope(playerController, contact.bodyA);
                return;
            }
        }
    }

    void Awake()
    {
        
        if (playerController == null)
        {
            playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        }
        rope = GetComponentInChildren<ObiRope>();
        solver = GetComponentInParent<ObiSolver>();

        playerAttachments = GetComponentsInChildren<ObiParticleAttachment>();
        
    }

    public void ConnectToRope(PlayerController controller, int contactBodyA)
    {
        //return if on cool down
        if (isOnCooldown)
        {
            // The cooldown keeps the contact that follows a release from grabbing the rope again
            // at once.
            Debug.Log("Tried connecting to rope while its on cooldown");
            return;
        }
        
        Debug.Log($"<color=green>is on rope : {controller.isOnRope}</color>");
        
        playerController = controller;
        if (playerController.isOnWall)
        {
            playerController.isOnWall = false;
        }

        // The player keeps this controller so that later calls, such as ConnectParticle and
        // DeconnectAttachment, reach the rope it is holding.
        playerController.connectedRopeController = this;
        
        playerController.SetSide(Side.Mid);
        playerController.ChangeStatus(Status.OnSling);
        playerController.isOnRope = true;
        
        
        //Find closest attachpoint to the player
        int closestPointIndex = GetClosestAttachPointIndex();
        
        
        Debug.Log($"<color=green>attach point : {closestPointIndex}</color>");
        
        //Connect to closest point
        ConnectRope(closestPointIndex);
    }

    int GetClosestAttachPointIndex()
    {
        Vector3 closestPoint = new Vector3();
        // The search starts at index 1, so attachment 0 is never chosen. Index 1 seeds the closest
        // point, and later points replace it only when their squared distance is smaller. For
        // example, with distances 5, 2 and 3 at indices 1, 2 and 3, the result is 2.
        int closestPointIndex = 1;

        for (int i = 1; i < playerAttachments.Length; i++)
        {
            int particleIndex = playerAttachments[i].particleGroup.particleIndices[0];

            int solverIndex = rope.solverIndices[particleIndex];

            Vector3 particlePos = rope.GetParticlePosition(solverIndex);

            //dont do first point!
            if (i == 1)
            {
                closestPoint = particlePos;
                continue;
            }
                
                
            float distClosestPoint = (playerController.transform.position - closestPoint).sqrMagnitude;
            float dist = (playerController.transform.position - particlePos).sqrMagnitude;
                
            if (dist < distClosestPoint)
            {
                closestPoint = particlePos;
                closestPointIndex = i;
            }
        }

        return closestPointIndex;
    }

    public void ConnectRope(int attachementIndex)
    {
        // The trajectory line is reinitialised with the slower 0.1 update time before the player
        // attaches.
        playerController.trajectoryDrawer.updateTime = 0.1f;
        playerController.trajectoryDrawer.customLineRenderer.Initialize(playerController.trajectoryDrawer.maxIterations, playerController.trajectoryDrawer.updateTime);
        
        if (playerAttachments != null)
        {
            Debug.Log($"Connecting to particle {attachementIndex}");
            // Each attachment's group is read through its first particle, which is mapped from
            // rope-local to solver index before the player is given it.
            int particleIndex = playerAttachments[attachementIndex].particleGroup.particleIndices[0];

            int solverIndex = rope.solverIndices[particleIndex];

            playerController.ConnectToRope(rope, solverIndex, attachementIndex);
        }
    }

    public void ConnectParticle(int attachementIndex)
    {
        // The attachment now follows the player's left forearm, and its index is stored so that
        // DeconnectAttachment releases the same one.
        playerAttachments[attachementIndex].target = playerController.leftForeArm;

        connectedAttachmentIndex = attachementIndex;
        
        playerController.lastAttachedRope = controllerIndex;

        playerController.OnHoldObject?.Invoke();
        
        if (accelerate)
        {
            // VelocityChange adds to the velocity directly, so with acceleration 2 a velocity of
            // (4, 0, 0) becomes (12, 0, 0), three times the speed.
            playerController.characterRB.AddForce(playerController.characterRB.velocity * acceleration, ForceMode.VelocityChange);
        }
    }

    public void DeconnectAttachment()
    {
        //set break threshold to 0 to break attachment
        playerAttachments[connectedAttachmentIndex].breakThreshold = 0.0f;

        // The cooldown stays on until ResetTresholdIE has restored the attachment.
        isOnCooldown = true;

        StartCoroutine(ResetTresholdIE());
    }

    private IEnumerator ResetTresholdIE()
    {
        //wait half second
        yield return new WaitForSeconds(0.5f);
            
        //reset attach target
        playerAttachments[connectedAttachmentIndex].target = rope.transform;
        // An infinite threshold means the restored attachment never breaks by force until the next
        // release.
        playerAttachments[connectedAttachmentIndex].breakThreshold = Mathf.Infinity;
        isOnCooldown = false;
    }

    private void ResetRope()
    {
        // Clearing the blueprint and assigning it again reloads the rope from it, so a player
        // reset puts the rope back in its starting shape.
        rope.ropeBlueprint = null;
        rope.ropeBlueprint = ropeBlueprint;
    }
}
