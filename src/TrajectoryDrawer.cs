using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(CustomLineRenderer))]
public class TrajectoryDrawer : MonoBehaviour
{
    public static TrajectoryDrawer instance;
    public int maxIterations;
    public float updateTime = 0.08f;
    float updateTimer = 0.08f;
    float startTimer = 0.4f;


    [Header("BUDDY COMPONENTS")]
    [SerializeField] GameObject dummyPrefab;
    [Header("LEVEL COMPONENTS")]
    [SerializeField] GameObject obstacles;
    [Header("DEPENDENCIES")]
    [SerializeField] PlayerController playerController;
    [SerializeField] DynamicJoystick joystick;

    List<GameObject> dummyObstacles = new List<GameObject>();
    [HideInInspector] public CustomLineRenderer customLineRenderer;
    Scene currentScene;
    Scene predictionScene;

    PhysicsScene currentPhysicsScene;
    PhysicsScene predictionPhysicsScene;

    GameObject dummy;
    Rigidbody dummyRb;

    int jumpDir;

    private void Start()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
            return;
        }

        // With auto simulation off the main scene stops stepping on its own, so FixedUpdate must
        // simulate it; OnDisable turns auto simulation back on.
        Physics.autoSimulation = false; // physics scenes are simulated manually
        currentScene = SceneManager.GetActiveScene(); // get the current scene
        currentPhysicsScene = currentScene.GetPhysicsScene(); // get its 3d physics scene
        CreateSceneParameters csp = new CreateSceneParameters(LocalPhysicsMode.Physics3D);
        predictionScene = SceneManager.CreateScene("Prediction", csp); // the prediction scene gets its own local 3d physics
        predictionPhysicsScene = predictionScene.GetPhysicsScene();
        customLineRenderer = GetComponent<CustomLineRenderer>();

        // Must run after predictionScene exists, because each clone is moved into it.
        RebuildLevel(); // instantiate collider copies of the obstacles in the prediction scene

        // maxIterations is the number of line points, one per simulated step.
        customLineRenderer.Initialize(maxIterations, updateTime);
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable so a disabled drawer stops reacting to status
        // changes.
        playerController.OnStatusChange += OnPlayerStatusChanged;
    }

    private void OnDisable()
    {
        playerController.OnStatusChange -= OnPlayerStatusChanged;
        Physics.autoSimulation = true;
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0) && playerController.playerStatus != Status.InAir)
        {
            customLineRenderer.ActivateLine(playerController.transform.position);
        }

        // Grows by the fixed step once per rendered frame, so with updateTime 0.08 and a 0.02 step
        // a refresh comes every 4th frame.
        updateTimer += Time.fixedDeltaTime; // it should be fixed delta time since we are doing simulation

        // Predicts only while the joystick is off-centre, either when the timer has elapsed or
        // when the line's transition has nearly finished.
        if((joystick.Direction != Vector2.zero && updateTimer >= updateTime) || (joystick.Direction != Vector2.zero && customLineRenderer.transitionTime <= 0.03f))
        {

            PredictBuddyTrajectory(jumpDir);
            updateTimer = 0;
            // startTimer counts down only on refresh frames; once it reaches zero, transitions
            // take the full updateTime.
            startTimer -= Time.deltaTime;
            if(startTimer <= 0)
            {
                customLineRenderer.transitionTime = updateTime;
            }
            
        }
        else if(startTimer != 0.4f)
        {
            startTimer = 0.4f;
        }

        if(!Input.GetMouseButton(0) && customLineRenderer.isActive)
        {
            customLineRenderer.DeactivateLine();
        }
    }

    private void FixedUpdate()
    {
        if (currentPhysicsScene.IsValid()) // if the current physics scene is valid
        {
            currentPhysicsScene.Simulate(Time.fixedDeltaTime); // its active scene is the one we are playing in right now.
        }
    }

    /// <summary>
    /// Update only opens the line on the press frame, so this covers landing while the button is
    /// already held.
    /// </summary>
    void OnPlayerStatusChanged()
    {
        if(playerController.playerStatus != Status.InAir && Input.GetMouseButton(0) && !customLineRenderer.isActive)
        {
            customLineRenderer.ActivateLine(playerController.transform.position);
        }
    }
    
    public void PredictionHandler(int _jumpDir)
    {
        jumpDir = _jumpDir;
    }

    public void PredictBuddyTrajectory(int _jumpDir) // here's where the magic happens
    {
        // No prediction while airborne; both physics scenes must be valid.
        if (currentPhysicsScene.IsValid() && predictionPhysicsScene.IsValid() && playerController.playerStatus != Status.InAir)
        {
            // A fresh dummy is spawned for each prediction and destroyed at the end.
            InstantiateDummy();

            dummyRb.velocity = playerController.characterRB.velocity; // I found if I don't add player velocity the calculation sometimes would be off range (not accurate)

            
            if(playerController.playerStatus != Status.InCannon)
            {
                // The impulse is added once per body that the jump pushes, all but the last, e.g.
                // 4 bodies give 3 × jumpForceHorizontal. It points against the joystick, so pulling
                // left launches right.
                for(int i = 0; i < playerController.ragdollRBs.Length - 1; i++)
                {
                    dummyRb.AddForce(playerController.jumpForceHorizontal * -joystick.Direction.x, playerController.jumpForceVertical * -joystick.Direction.y, 0f, ForceMode.Impulse);
                }
                
            }
            else
            {
                // The cannon impulse along the cannon's up axis is added once per ragdoll body,
                // as the cannon pushes them all.
                for (int i = 0; i < playerController.ragdollRBs.Length; i++)
                {
                    dummyRb.AddForce((playerController.cannon.transform.up) * playerController.cannon.cannonForce, ForceMode.Impulse);
                }
            }

            // Covers maxIterations × fixed step seconds, e.g. 50 × 0.02 = 1 s of flight.
            var lineCoordinates = new Vector3[maxIterations]; // coordinates array

            for(var i = 0; i < maxIterations; i ++) // we start calculation here;
            {
                // Steps only the prediction scene, so real objects do not move here.
                predictionPhysicsScene.Simulate(Time.fixedDeltaTime);
                lineCoordinates[i] = dummy.transform.position;
            }

            customLineRenderer.RenderLine(lineCoordinates);
            Destroy(dummy); // we don't see the dummy character anyway so destroy it
        }
    }

    void InstantiateDummy()
    {
        // Needs at least one ragdoll body; the dummy starts at the first one, with the player's
        // rotation.
        dummy = Instantiate(dummyPrefab, playerController.ragdollRBs[0].transform.position, playerController.transform.rotation); // instantiate a dummy
        SceneManager.MoveGameObjectToScene(dummy, predictionScene); // and move it to our prediction scene so it wouldn't affect the real game
        // Assigning a tag that is not defined in the project throws.
        dummy.tag = "Dummy";
        dummyRb = dummy.GetComponent<Rigidbody>();
    }


    /// <summary>
    /// Looks only at direct children of obstacles. Each call clones and appends again.
    /// </summary>
    public void RebuildLevel()
    {
        foreach (Transform child in obstacles.transform)
        {
            // Checks only the child itself, so a child whose colliders sit only on its descendants
            // is skipped.
            if (child.gameObject.GetComponent<Collider>() != null) // so we move only the obstacles that has collider component into the prediction scene
            {
                var clone = Instantiate(child.gameObject);
                // The clone is made at scene root, so world position and rotation are copied;
                // scale stays the child's local scale.
                clone.transform.position = child.position;
                clone.transform.rotation = child.rotation;
                var renderer = clone.GetComponent<Renderer>();
                if (renderer)
                {
                    // The clone keeps colliding while staying invisible.
                    renderer.enabled = false; // also make the clone renderers disabled
                }
                SceneManager.MoveGameObjectToScene(clone, predictionScene); // move it
                dummyObstacles.Add(clone);
            }
        }
    }
}
