/*
 * Central player object. It holds the status, side, rope and wall flags and the ragdoll bodies
 * that the movement states and pose code read and change. Each frame it zooms the camera back to
 * 80 outside a cannon, keeps the character body kinematic while on a wall, and asks every movement
 * state to Check; FixedUpdate clamps speed and adds extra fall gravity. Input calls Jump, which is
 * passed only to the state whose status matches. Events for status changes, jumps, holds and
 * resets let audio, poses and vibration react.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Obi;
using Cinemachine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// ResetBuddy subtracts one per reset and reloads the active scene at 0, so with 6 lives the
    /// sixth reset reloads.
    /// </summary>
    public int playerLives = 6;
    public Status playerStatus;
    [HideInInspector] public Side side;
    public LayerMask playerLayer;



    //------LIST OF STATES------
    public List<MovementState> movementStates;

    //-----GRAPHICS-----
    public SkinnedMeshRenderer mesh;
    public CinemachineVirtualCamera vrCam;
    private bool zooming;

    [Header("RAGDOLL COMPONENTS")]
    public Rigidbody[] ragdollRBs;
    public Rigidbody characterRB;
    public Transform leftForeArm;
    public ObiCollider mainObiCollider;
    public ObiCollider connectPointObiCollider;

    [Header("JUMP SETTINGS")]
    [SerializeField] private float velocityLimit = 30;
    private float fallMultiplier = 2.5f;


    [HideInInspector] public CapsuleCollider _collider;
    Vector3 startPos;
    public float jumpForceHorizontal;
    public float jumpForceVertical;


    [Header("DEPENDENCIES")]
    public TrajectoryDrawer trajectoryDrawer;
    public PlayerInput input;
    public LevelManager levelManager;

    //PHYSICS
    [HideInInspector] public int lastAttachedRope;
    [HideInInspector] public Cannon cannon;
    [HideInInspector] public RopeController connectedRopeController;

    [HideInInspector] public bool isOnRope, isOnWall;

    public delegate void PlayerEvent();
    public delegate void StatusEvent();

    public StatusEvent OnStatusChange;
    public PlayerEvent OnReset;
    public PlayerEvent OnJump;
    public PlayerEvent OnHoldObject;

    //INITIALIZE
    void Start()
    {
        startPos = transform.position;
        levelManager.currentPlayer = this;
        _collider = GetComponent<CapsuleCollider>();
    }

    private void OnEnable()
    {
        OnHoldObject += VibrateDevice;
    }

    private void OnDisable()
    {
        OnHoldObject -= VibrateDevice;
    }

    void Update()
    {
        // In a cannon the ragdoll velocities are zeroed every frame and no zoom starts;
        // CheckMovement also skips all states there.
        if (playerStatus == Status.InCannon)
        {
            ResetVelocity();
        }
        else if (vrCam.m_Lens.FieldOfView != 80f && !zooming)
        {
            zooming = true;
            StartCoroutine(ZoomCam(80f));
        }

        // These branches keep isKinematic matching isOnWall, except that being on a rope keeps the
        // body from turning kinematic.
        if (isOnWall && !characterRB.isKinematic && !isOnRope)
        {
            characterRB.isKinematic = true;
        }
        else if(characterRB.isKinematic && !isOnWall)
        {
            characterRB.isKinematic = false;
        }

        // The flag is dropped whenever the status has left OnWall, so the states checked next see
        // a flag that agrees with the status.
        if (isOnWall && playerStatus != Status.OnWall)
        {
            isOnWall = false;
        }

        CheckMovement();
    }

    void FixedUpdate()
    {
        ClampVelocity();
        if (characterRB.velocity.y < 0)
            characterRB.velocity += (Vector3.up * Physics2D.gravity.y * (fallMultiplier - 1) * Time.deltaTime);
        if (playerStatus == Status.OnSling)
        {
            for (int i = 0; i < ragdollRBs.Length; i++)
            {
                ragdollRBs[i].velocity = Vector3.ClampMagnitude(ragdollRBs[i].velocity, velocityLimit);
            }
        }
    }

    public void ChangeStatus(Status s)
    {
        // Setting the same status returns early, so OnStatusChange only fires on a real change.
        if (playerStatus == s)
            return;
        playerStatus = s;
        OnStatusChange?.Invoke();
    }

    public void SetSide(Side _side)
    {
        if (side == _side)
            return;
        side = _side;
    }

    public void CheckMovement()
    {
        if (playerStatus != Status.InCannon)
        {
            for (int i = 0; i < movementStates.Count; i++)
            {
                movementStates[i].Check();
            }
        }
    }

    public void Jump(float[] jumpDir)
    {
        for (int i = 0; i < movementStates.Count; i++)
        {
            // Every state whose movementState equals the current status gets the jump; if none
            // matches, the jump is ignored.
            if (playerStatus == movementStates[i].movementState)
            {
                movementStates[i].Jump(jumpDir);
            }
        }
    }

    #region Collision

    public void ConnectToRope(ObiRope rope , int solverIndex, int attachementIndex)
    {
        // Both Obi colliders get phase 1 here and are set back to 0 in DeconnectFromRope.
        mainObiCollider.Phase = 1;
        connectPointObiCollider.Phase = 1;
        StartCoroutine(ConnectToRopeIE(rope, solverIndex, attachementIndex));
    }

    IEnumerator ConnectToRopeIE(ObiRope rope , int solverIndex , int attachementIndex)
    {
        // ecart is the offset from the connect point to the main collider; placing the main
        // collider at the particle plus this offset puts the connect point on the particle. It is
        // recomputed each frame because the two can move apart.
        Vector3 ecart = mainObiCollider.transform.position - connectPointObiCollider.transform.position;
        //lerp to contact point before attaching
        float elapsedTime = 0;
        float duration = 0.1f;
        Vector3 originPosition = mainObiCollider.transform.position;
        while(elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            Vector3 ropePosition = rope.GetParticlePosition(solverIndex);
            ecart = mainObiCollider.transform.position - connectPointObiCollider.transform.position;
            // The start stays fixed while the particle target is read again every frame, so over
            // 0.1 s the move follows a swinging rope.
            mainObiCollider.transform.position = Vector3.Lerp(originPosition, ropePosition + ecart, elapsedTime / duration);
            yield return null;
        }
        // A final snap uses the particle's current position to correct for rope motion since the
        // last step, before the rope controller attaches the particle.
        Vector3 point = rope.GetParticlePosition(solverIndex);
        ecart = mainObiCollider.transform.position - connectPointObiCollider.transform.position;
        mainObiCollider.transform.position = point + ecart;
        connectedRopeController.ConnectParticle(attachementIndex);
    }

    public void DeconnectFromRope()
    {
        Debug.Log("<color=green>DECONNECT</color>");
        mainObiCollider.Phase = 0;
        connectPointObiCollider.Phase = 0;
        // Requires a connected rope controller; the callers in this code check isOnRope before
        // calling.
        connectedRopeController.DeconnectAttachment();
        connectedRopeController = null;
        isOnRope = false;
    }
    #endregion

    #region Total Player 
    public void ResetVelocity()
    {
        for (int i = 0; i < ragdollRBs.Length; i++)
        {
            ragdollRBs[i].velocity = Vector3.zero;
        }
    }

    void ClampVelocity()
    {
        characterRB.velocity = Vector3.ClampMagnitude(characterRB.velocity, velocityLimit);
    }

    #endregion

    #region Camera Stuffs
    /// <summary>
    /// fLerp equals elapsed seconds, so a zoom takes about one second whatever the distance. It is
    /// computed before time is added, so the first frame stays at the starting value.
    /// </summary>
    public IEnumerator ZoomCam(float size)
    {
        float fLerp = 0;
        float fTime = 0;
        float defaultSize = vrCam.m_Lens.FieldOfView;
        while (fLerp < 1)
        {
            fLerp = fTime * 1;
            vrCam.m_Lens.FieldOfView = Mathf.Lerp(defaultSize, size, fLerp);
            fTime += Time.deltaTime;
            yield return null;
        }
        zooming = false;
    }
    #endregion

    #region Retry
    public void ResetBuddy()
    {
        if (isOnRope)
            DeconnectFromRope();
        ResetVelocity();
        // Velocity is zeroed both before and after the move back to the start position.
        transform.position = startPos;
        ResetVelocity();

        playerLives--;
        // OnReset fires before the lives check, so listeners run even on the reset that reloads
        // the scene.
        OnReset?.Invoke();
        if(playerLives <= 0)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void VibrateDevice()
    {
        Vibrator.Vibrate(20);
    }
    #endregion
}
