/*
 * Presses one of three trampoline pads when the ragdoll root enters, chosen by its horizontal
 * offset from the centre. The pressed pad drops 2 units. When a collider leaves, all three pads
 * ease back to the positions stored in Awake. Only one animation coroutine runs at a time, held in
 * animRoutine and stopped before the next one starts.
 */
using System.Collections;
using UnityEngine;

public class TrampolineController : MonoBehaviour
{
    [SerializeField] private Transform trampolineLeft;
    [SerializeField] private Transform trampolineCenter;
    [SerializeField] private Transform trampolineRight;

    BounceSide side;

    Transform tToMove;

    private Vector3 defaultPosL, defaultPosR, defaultPosC;

    Coroutine animRoutine;
    
    private void Awake()
    {
        // The rest positions are captured once, so ResetTrampoline always returns the pads to
        // where they began.
        defaultPosL = trampolineLeft.position;
        defaultPosR = trampolineRight.position;
        defaultPosC = trampolineCenter.position;
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Root"))
        {
            // Hits more than 1 unit left of centre press the left pad, more than 1 unit right
            // press the right pad, and anything between presses the centre.
            if (transform.position.x - other.transform.position.x > 1.0f)
            {
                // For example, with the trampoline at x 10 and the root at x 8.5, the offset is
                // 1.5, so the left pad is pressed.
                tToMove = trampolineLeft;
                side = BounceSide.Left;
            }
            else if (transform.position.x - other.transform.position.x < -1.0f)
            {
                tToMove = trampolineRight;
                side = BounceSide.Right;
            }
            else
            {
                tToMove = trampolineCenter;
                side = BounceSide.Center;
            }

            if (tToMove != null)
            {
                // Stopping the current animation first keeps a press and a reset from moving the
                // same pad on the same frame.
                if(animRoutine != null)
                    StopCoroutine(animRoutine);
                
                animRoutine = StartCoroutine(moveTrampoline());
            }
            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // The reset starts for any collider that leaves, not only the root.
        if(animRoutine != null)
            StopCoroutine(animRoutine);
        
        animRoutine = StartCoroutine(ResetTrampoline());
    }

    IEnumerator moveTrampoline()
    {
        float fLerp = 0f;
        Vector3 pos = tToMove.position;
        Vector3 targetPos = tToMove.position;
        // The target is 2 units below where the pad is now. fLerp grows four times faster than
        // frame time, so the press takes about a quarter second and then snaps to the target.
        targetPos.y -= 2f;
        
        while (fLerp < 1)
        {
            tToMove.position = Vector3.Lerp(pos, targetPos, fLerp);
            fLerp += Time.deltaTime * 4;
            yield return null;
        }
        tToMove.position = targetPos;
        
        
    }
    
    IEnumerator ResetTrampoline()
    {
        float fLerp = 0f;
        Vector3 cPos = trampolineCenter.position;
        Vector3 lPos = trampolineLeft.position;
        Vector3 rPos = trampolineRight.position;
        
        while (fLerp < 1)
        {
            trampolineCenter.position = Vector3.Lerp(cPos, defaultPosC, fLerp);
            trampolineLeft.position = Vector3.Lerp(lPos, defaultPosL, fLerp);
            trampolineRight.position = Vector3.Lerp(rPos, defaultPosR, fLerp);
            // The reset runs at nine times frame time, about a ninth of a second, before snapping
            // each pad to its rest position.
            fLerp += Time.deltaTime * 9;
            yield return null;
        }
        trampolineCenter.position = defaultPosC;
        trampolineLeft.position = defaultPosL;
        trampolineRight.position = defaultPosR;
        
        
    }
}
