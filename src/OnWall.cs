/*
 * Wall movement state. Check casts short rays left and right from the capsule center; when the
 * body moves into a wall, it records the side, drops any rope and starts sticking. StickToWall
 * finds the wall point beside the body, starts a coroutine that slides the matching hand onto it,
 * clears velocities and switches to OnWall. When the slide ends, the character body turns
 * kinematic and isOnWall is set. Jump undoes this through UnStick before the base jump, and the
 * lerping flag keeps Check from starting a second slide while one runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnWall : MovementState
{
    [SerializeField] private LayerMask wallMask;
    private float distanceToWalls;
    [SerializeField] private Transform leftHandPoint;
    [SerializeField] private Transform rightHandPoint;

    private Rigidbody lefthandRB, righthandRB;

    private bool isWallRight, isWallLeft;
    private Side wallSide;

    //physics
    private RaycastHit stickHit;
    private bool lerping;


    private void Awake()
    {
        lefthandRB = leftHandPoint.GetComponent<Rigidbody>();
        righthandRB = rightHandPoint.GetComponent<Rigidbody>();
    }

    public override void Jump(float[] jumpDir)
    {
        // Jump only acts once the slide has finished and isOnWall is true.
        if (playerController.isOnWall)
        {
            UnStick();
            base.Jump(jumpDir);
            playerController.isOnWall = false;
        }

    }

    public override void Check()
    {
        Vector3 rayPosition = transform.TransformPoint(playerController._collider.center);
        // Once stuck, the reach grows from extents plus 0.1 to extents plus 0.2, so a small drift
        // away from the wall does not lose contact.
        distanceToWalls = (playerController.isOnWall) ? playerController._collider.bounds.extents.x + .2f : playerController._collider.bounds.extents.x + 0.1f;
        isWallRight = Physics.Raycast(rayPosition, Vector3.right, distanceToWalls, wallMask);
        isWallLeft = Physics.Raycast(rayPosition, -Vector3.right,distanceToWalls, wallMask);
        //if sticked to left  or rightwall, move player sideway
        if ((playerController.characterRB.velocity.x > 0 && isWallRight) || (playerController.characterRB.velocity.x < 0 && isWallLeft))
        {
            //sideway
            if (isWallLeft && !isWallRight)
                wallSide = Side.Left;
            else if (isWallRight && !isWallLeft)
                wallSide = Side.Right;

            //center
            if ((!isWallLeft && !isWallRight) || (isWallLeft && isWallRight))
                wallSide = Side.Mid;

            playerController.SetSide(wallSide);
            if (playerController.isOnRope)
            {
                playerController.DeconnectFromRope();
            }
            // isOnWall only becomes true when LerpToWall ends, so lerping covers the gap and stops
            // Check from stacking slide coroutines.
            if (!playerController.isOnWall && !lerping)
            {
                StickToWall();
            }
        }

    }

    public void StickToWall()
    {
        //find wall position
        //apply the position of the wall to the hands. lerp !
        if (playerController.side == Side.Left)
        {
            if (Physics.Raycast(playerController.characterRB.position, Vector3.left, out stickHit, 1, wallMask))
            {
                StartCoroutine(LerpToWall(leftHandPoint, lefthandRB, stickHit.point));
                lerping = true;
            }
        }
        else if (playerController.side == Side.Right)
        {
            if (Physics.Raycast(playerController.characterRB.position, Vector3.right, out stickHit, 1, wallMask))
            {
                StartCoroutine(LerpToWall(rightHandPoint, righthandRB, stickHit.point));
                lerping = true;
            }
        }
        playerController.ResetVelocity();
        playerController.OnHoldObject?.Invoke();
        playerController.ChangeStatus(Status.OnWall);
    }

    public void UnStick()
    {
        playerController.characterRB.isKinematic = false;
        playerController.isOnWall = false;
        playerController.ResetVelocity();
    }

    private IEnumerator LerpToWall(Transform t, Rigidbody rb , Vector3 _targetPos)
    {
        // The hand only starts moving 0.2 s after contact, and lerping is already true during that
        // wait.
        yield return new WaitForSeconds(0.2f);
        // During the slide the hand is kinematic and the character body is free; at the end these
        // roles swap, leaving the character body kinematic.
        rb.isKinematic = true;
        playerController.characterRB.isKinematic = false;
        float duration = .05f;
        float fLerp = 0, elapsedTime = 0;
        Vector3 startPos = t.position, targetPos = startPos;
        // Only x takes the hit point, so the hand moves straight sideways to the wall surface and
        // keeps its height and depth.
        targetPos.x = _targetPos.x;

        // Over 0.05 s at 60 fps, fLerp runs about 0.33, 0.67 and then 1.0, so the slide takes
        // roughly three frames; Lerp clamps any overshoot.
        while (fLerp < 1)
        {
            elapsedTime += Time.deltaTime;
            fLerp = elapsedTime / duration;
            t.position = Vector3.Lerp(startPos, targetPos, fLerp);
            yield return null;
        }
        rb.isKinematic = false;
        playerController.characterRB.isKinematic = true;
        playerController.isOnWall = true;
        lerping = false;
    }
}
