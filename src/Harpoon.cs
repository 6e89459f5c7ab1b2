/*
 * An automatic turret that sweeps between two angles, fires a hook when a ray along its up axis
 * finds the player layer, and then reels the hook back. Awake spawns the hook as a child and links
 * it back to this harpoon. HarpoonHook sets caughtPlayer when it hits the player and calls
 * PullHookHandler once its timer runs out. While harpoonShot is false, Update keeps the hook at
 * the muzzle and keeps sweeping. While caughtPlayer is true, the player is pinned to the hook, so
 * reeling in the hook drags the player along.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Harpoon : MonoBehaviour
{
    [Header("COMPONENTS")] [SerializeField]
    private GameObject hookPrefab;

    [SerializeField] private Transform muzzle;

    private HarpoonHook hookClone;

    [SerializeField] private float range;
    [SerializeField] private LayerMask playerLayer;

    [HideInInspector] public bool harpoonShot = false;
    [HideInInspector] public bool caughtPlayer = false;
   
    

    [Header("SETTINGS")] [SerializeField] private int shootForce = 40;
    [SerializeField] private float rotationSpeed = .3f;
    private float rZ;

    [Header("AUTOMOVEMENT")] [SerializeField]
    private float angleMin = 45.0f;

    [SerializeField] private float angleMax = 90.0f;
    private bool ascending = true;
    
    [HideInInspector] 
    public Transform player;

    private float t;

    private Coroutine pullRoutine;
    
    

    private void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        var position = transform.position;
        position.z = player.position.z;
        transform.position = position;

        var clone = Instantiate(hookPrefab, muzzle.position, Quaternion.identity, transform);
        hookClone = clone.GetComponent<HarpoonHook>();
        hookClone.harpoon = this;
    }

    private void Update()
    {
        if (!harpoonShot)
        {
            hookClone.transform.position = muzzle.position;

            AutoRotate();
        }

        if (caughtPlayer)
        {
            player.position = hookClone.transform.position;
        }

        //Draws debug for ray detection
        DetectRay();
    }

    private void DetectRay()
    {
        Debug.DrawRay(muzzle.position, transform.up * 20.0f, Color.red);

        // Detection casts from the pivot over range, while the debug ray is drawn from the muzzle
        // with a fixed length of 20. A shot also needs the hook loaded and no player held.
        if (!harpoonShot && Physics.Raycast(transform.position, transform.up, range, playerLayer))
        {
            if (!caughtPlayer)
            {
                Debug.Log("DETECTED< SHOOTING");
                ShootHarpoon();
            }
        }
    }

    private void ShootHarpoon()
    {
        // The hook is made dynamic and its leftover velocity is cleared, so every shot leaves with
        // the same impulse of shootForce along the barrel.
        hookClone.hookRb.isKinematic = false;
        
        harpoonShot = true;
        hookClone.hookRb.velocity = Vector3.zero;
        hookClone.hookRb.AddForce(transform.up * shootForce, ForceMode.Impulse);
    }
    

    private void AutoRotate()
    {
        // t moves back and forth between 0 and 1 at rotationSpeed per second; with the default
        // 0.3, one sweep takes about 3.3 seconds. SmoothStep eases the angle, so the barrel slows
        // near angleMin and angleMax.
        if (t < 1.0f && ascending)
        {
            t += Time.deltaTime * rotationSpeed;
        }
        else if(t >= 1.0f && ascending)
        {
            t = 1.0f;
            ascending = false;
        }

        if (t > 0.0f && !ascending)
        {
            t -= Time.deltaTime * rotationSpeed;
        }
        else if(t <= 0.0f && !ascending)
        {
            t = 0.0f;
            ascending = true;
        }
            
        
        rZ = Mathf.SmoothStep(angleMin, angleMax, t);
        transform.rotation = Quaternion.Euler(0.0f, 0.0f, rZ);
    }
    
    

    
    public void PullHookHandler()
    {
        if(pullRoutine != null)
            StopCoroutine(pullRoutine);
        pullRoutine = StartCoroutine(PullHook());
    }
    private IEnumerator PullHook()
    {
        var fLerp = 0f;
        var hookPos = hookClone.transform.position;
        while (fLerp < 1)
        {
            // fLerp grows by frame time, so the reel-in lasts about one second, and Slerp curves
            // the path between the two points.
            hookClone.transform.position = Vector3.Slerp(hookPos, muzzle.position, fLerp);
            fLerp += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);

        // The player is released half a second after the hook arrives, and ResetHook runs one
        // second after that. Until then harpoonShot stays true, so no new shot fires and the hook
        // is not snapped back to the muzzle.
        caughtPlayer = false;
        
        Invoke("ResetHook", 1.0f);
    }

    /// <summary>
    /// Restores the hook's collider and kinematic state, then clears harpoonShot so that Update
    /// resumes pinning the hook to the muzzle and sweeping.
    /// </summary>
    public void ResetHook()
    {
        hookClone.GetComponent<Collider>().enabled = true;
        hookClone.hookRb.isKinematic = true;
        harpoonShot = false;
    }
}
