/*
 * Fires a grapple while the player is airborne and pulls the player to wherever it sticks.
 * Releasing the left mouse button in the InAir state launches a new grapple along the current jump
 * direction. On a valid hit, Grapple writes hitPoint and calls PullToGrappleHandler.
 */
using System.Collections;
using UnityEngine;

public class GrappleBelt : MonoBehaviour
{
    public PlayerController playerController;

    [SerializeField] private GameObject grapplePrefab;
    [SerializeField] private LayerMask groundMask;
    private float inAirTimer = 0.2f;
    
    private float[] _jumpDir;
    
    private Grapple grapple;
    RaycastHit hit;

    public Vector3 hitPoint;

    private float inAirTime;

    private Coroutine pullToGrappleRoutine;

    private void Awake()
    {
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    private void Update()
    {
        _jumpDir = playerController.input.jumpDir;
        if (playerController.playerStatus == Status.InAir && Input.GetMouseButtonUp(0))
        {
            LaunchGrapple(new Vector3(_jumpDir[0], _jumpDir[1]));
        }
    }

    void LaunchGrapple(Vector3 direction)
    {
        // Only one grapple exists at a time: each launch destroys the previous one.
        if (grapple != null)
        {
            Destroy(grapple.gameObject);
            grapple = null;
        }
        var instance = Instantiate(grapplePrefab, transform.position, Quaternion.identity);
        grapple = instance.GetComponent<Grapple>();
        grapple.belt = this;
        grapple.grappleRb.AddForce(direction * 30.0f, ForceMode.Impulse);
        
    }

    public void PullToGrappleHandler()
    {
        // A running pull is stopped first so that two coroutines never move the player at once.
        if(pullToGrappleRoutine != null)
            StopCoroutine(pullToGrappleRoutine);
        pullToGrappleRoutine = StartCoroutine(PullToGrapple());
    }
    
    private IEnumerator PullToGrapple()
    {
        var fLerp = 0f;

        var pos = playerController.transform.position;
        
        while (fLerp < 1)
        {
            // Each frame places the player on the line from the captured start to hitPoint.
            // Because fLerp grows by frame time, the pull lasts about one second.
            playerController.transform.position = Vector3.Lerp(pos, hitPoint, fLerp);
            fLerp += Time.deltaTime;
            yield return null;
        }
    }
}
