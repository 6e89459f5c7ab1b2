/*
 * Holds the player at its muzzle, lets touch input aim it, and can patrol between waypoints.
 * LoadPlayer runs when the player enters the trigger: it hides the mesh, registers this cannon on
 * the player and sets the InCannon status. From then on, Update pins the player to the muzzle and
 * copies the barrel's rotation every frame. Firing happens in InCannon.Jump, which calls
 * UnloadPlayer to release the pin, restore camera follow and play the launch effects.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class Cannon : MonoBehaviour
{
    [Header("COMPONENTS")]
    public Transform muzzlePos;
    
    [SerializeField] private AudioSource cannonSfx;
    [SerializeField] private ParticleSystem cannonParticleSystem;

    [Header("AUTOMOVEMENT")]
    [SerializeField] private bool move;
    [SerializeField] private Transform[] movePoints;
    private int nextTarget;
    
    
    [Header("DEPENDENCIES")] 
    [SerializeField] private PlayerController player;

    [Header("VARIABLES")] 
    public float cannonForce = 30.0f;
    public float camSize = 13;
    private float rotSpeedModifier = 0.1f;
    
    
    private Touch touch;
    private Vector2 touchPos;
    private Quaternion rotZ;
    private bool playerLoaded;
    
    private void Awake()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        }

        // The cannon takes the player's z so it lies in the same depth plane as the player.
        var position = transform.position;
        position.z = player.transform.position.z;
        transform.position = position;
    }

    private void Update()
    {
        if (playerLoaded)
        {
            player.transform.position = muzzlePos.position;
            player.transform.rotation = transform.rotation;
        }

        DragRotInput();
        
        MoveCannon();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            //player joined cannon

            LoadPlayer();
        }
    }

    private void DragRotInput()
    {
        // Aiming reacts only to the cannon the player is currently in, so other cannons in the
        // level do not turn with it.
        if (Input.touchCount > 0 && player.playerStatus == Status.InCannon && player.cannon == this)
        {
            touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Moved)
            {
                // The barrel aims opposite the joystick. Dragging down (0, -1) gives atan2(0, 1) =
                // 0°, which leaves the up axis pointing up. Dragging right (1, 0) gives 90°, which
                // turns the up axis to point left.
                gameObject.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(player.input.joystick.Direction.x, -player.input.joystick.Direction.y) * 180 / Mathf.PI);
            }
        }
    }

    private void MoveCannon()
    {
        if (move)
        {
            // Within 1 unit of the current waypoint the target advances, wrapping to the first
            // after the last. The cannon then moves toward the target at 3 units per second.
            if (Vector3.Distance(movePoints[nextTarget].position, transform.position) < 1f)
            {
                nextTarget++;
                if (nextTarget >= movePoints.Length)
                {
                    nextTarget = 0;
                }
            }
                
            transform.position = Vector3.MoveTowards(transform.position, movePoints[nextTarget].transform.position, Time.deltaTime * 3f);
        }
    }
    
    public void LoadPlayer()
    {
        player.trajectoryDrawer.updateTime = 0.01f;
        StartCoroutine(player.ZoomCam(camSize));
        player.mesh.enabled = false;
        player.ResetVelocity();
        player.transform.position = muzzlePos.position;
        // The reference is set before the status change, so that once the status reads InCannon,
        // player.cannon already points here, as DragRotInput and InCannon require.
        player.cannon = this;
        player.ChangeStatus(Status.InCannon);
        playerLoaded = true;
    }

    public void UnloadPlayer()
    {
        player.mesh.enabled = true;
        player.characterRB.isKinematic = false;
        playerLoaded = false;
        player.vrCam.Follow = player.transform;
        Instantiate(cannonParticleSystem, muzzlePos.position, Quaternion.identity);
        cannonSfx.Play();
    }
}
