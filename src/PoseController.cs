/*
 * Drives ragdoll poses from player status. OnStatusChange only sets a posing flag; Update then
 * applies the pose matching the current status and side, on the next frame for most statuses, or
 * for Default only after the character body has moved slowly for 0.3 s. Applying a pose toggles
 * each ragdoll body kinematic, starts coroutines that blend its local position and rotation toward
 * the pose's stored values, freezes the listed limbs and restores velocity. A jump hands the
 * bodies back to physics through SetRagdoll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class will be the managment system for the animation poses
/// </summary>
public class PoseController : MonoBehaviour
{
    //it should be methods called when a specefic movement or an action is achieved

    //we need to freeze the limbs so we can't have interpenetration with the main object
    //we need to rotate also the bodyparts of the ragdoll

    [Header("DEPENDENCIES")]
    public PlayerController playerController;
    public List<LimbController> Limbs;
    public List<Pose> Poses;////list of all poses
    private float velocityTime = 0.3f;
    private int direction;
    private bool posing;
    private float velocityTimer = 0;
    private Status lastStatus;

    Coroutine lerpPositionCoroutine, lerpRotationCoroutine;

    //physics
    RaycastHit lastRaycastHit;
    [SerializeField] private LayerMask wallMask;

    #region BaseFunctions
    private void OnEnable()
    {
        playerController.OnStatusChange += SetPlayerPoseHandler;
        playerController.OnJump += SetRagdoll;
    }

    private void OnDisable()
    {
        playerController.OnStatusChange -= SetPlayerPoseHandler;
        playerController.OnJump -= SetRagdoll;
    }

    

    private void Update()
    {
        if (posing)
        {
            // Any status other than Default poses on the next frame; Default waits until the body
            // has settled.
            if (playerController.playerStatus != Status.Default)
            {
                SetPlayerPose();
                posing = false;
            }
            else if(playerController.playerStatus == Status.Default)
            {
                // sqrMagnitude below 1 means a speed below 1 unit per second; with velocityTime
                // 0.3 this takes about 18 slow frames in a row at 60 fps, and any faster frame
                // restarts the count.
                if (playerController.characterRB.velocity.sqrMagnitude < 1)
                {
                    velocityTimer += Time.deltaTime;
                    if (velocityTimer > velocityTime)
                    {
                        lastStatus = playerController.playerStatus;
                        SetPlayerPose();
                        posing = false;
                        velocityTimer = 0;
                    }
                }
                else
                    velocityTimer = 0;
            }
        }
    }

    #endregion

    #region AnimationSpecs
    public void FreezeLimbs(Pose pose)
    {
        if (pose.LimbsToFreeze != null)
        {
            for (int i = 0; i < pose.LimbsToFreeze.Length; i++)
            {
                for (int j = 0; j < Limbs.Count; j++)
                {
                    // Assigning constraints replaces all flags, so matching limbs get only a
                    // rotation freeze, while unlisted limbs keep their current constraints.
                    if (pose.LimbsToFreeze[i] == Limbs[j].limb)
                    {
                        Limbs[j].rb.constraints = RigidbodyConstraints.FreezeRotation;
                    }
                    //not chain part
                    if (Limbs[j].name == "Buddy")
                    {
                        Limbs[j].rb.constraints = RigidbodyConstraints.FreezePositionZ;
                    }
                }
            }
        }

    }

    public void SetRagdoll()
    {
        for (int i = 0; i < playerController.ragdollRBs.Length; i++)
        {
            playerController.ragdollRBs[i].isKinematic = false;
            // Buddy keeps its Z position locked while every other body is fully freed.
            if (playerController.ragdollRBs[i].name != "Buddy")
            {
                playerController.ragdollRBs[i].constraints = RigidbodyConstraints.None;
            }
            else
            {
                playerController.ragdollRBs[i].constraints = RigidbodyConstraints.FreezePositionZ;
            }
        }
    }

    //Set each body part according to the array positions and rotations
    public void SetPose(Pose _pose)
    {
        // The lerps of an earlier pose still running are stopped, so only this pose moves the bodies.
        StopAllCoroutines();
        for (int i = 0; i < playerController.ragdollRBs.Length; i++)
        {
            // Velocity is saved before and restored after the kinematic toggle, so posing does not
            // cancel the body's motion.
            Vector3 velocity = playerController.ragdollRBs[i].velocity;
            playerController.ragdollRBs[i].isKinematic = true;
            // Buddy's position is left to physics; only its rotation is blended.
            if (playerController.ragdollRBs[i].name != "Buddy")
            {
                // positions and rotations are indexed like ragdollRBs, so each pose needs at least
                // as many entries, in the same order.
                StartCoroutine(LerpPositionIE(playerController.ragdollRBs[i].transform, _pose.positions[i], _pose.transitionDuration));
            }
            StartCoroutine(LerpRotationIE(playerController.ragdollRBs[i].transform, _pose.rotations[i], _pose.transitionDuration));
            // FreezeLimbs runs once per body with the same pose, and repeated calls set the same
            // constraints.
            FreezeLimbs(_pose);
            playerController.ragdollRBs[i].isKinematic = false;
            playerController.ragdollRBs[i].velocity = velocity;
        }
    }

    public void SetPose(Status status)
    {
        Pose pose = Poses.Find(x => x.pStatus == status);
        if (pose != null)
            SetPose(pose);
    }

    public void SetPose(Status status,Side side)
    {
        // Among the poses for the status, the first whose side matches or is Any wins, so list
        // order decides between an exact side and Any.
        Pose pose = Poses.FindAll(x => x.pStatus == status).Find(x => x.side == side || x.side == Side.Any);
        if (pose != null && playerController.playerStatus != Status.InAir)
            SetPose(pose);
    }

    public void SetPlayerPoseHandler()
    {
        posing = true;
    }

    public void SetPlayerPose()
    {
        if (playerController.playerStatus != Status.InAir)
        {
            Pose pose = Poses.FindAll(x => x.pStatus == playerController.playerStatus).Find(x => x.side == playerController.side || x.side == Side.Any);
            if (pose != null)
                SetPose(pose);
        }
    }

    #endregion

    #region placementBodies
    IEnumerator LerpPositionIE(Transform t,Vector3 pos, float duration)
    {
        float fTime = 0;
        Vector3 localPos = t.localPosition;
        while (fTime < duration)
        {
            // Vector3.Slerp blends direction and length of the local position, so parts take a
            // curved path; the assignment after the loop puts them exactly on the pose.
            float smoothness = fTime / duration;
            t.localPosition = Vector3.Slerp(localPos, pos, smoothness);
            fTime += Time.deltaTime;
            yield return null;
        }
        t.localPosition = pos;
    }

    IEnumerator LerpRotationIE(Transform t, Quaternion rot, float duration)
    {
        float fTime = 0;
        Quaternion localRot = t.localRotation;
        while (fTime < duration)
        {
            // With transitionDuration 0.5, smoothness is 0 on the first frame because time is
            // added after use, and the loop ends once 0.5 s have been added.
            float smoothness = fTime / duration;
            t.localRotation = Quaternion.Slerp(localRot, rot, smoothness);
            fTime += Time.deltaTime;
            yield return null;
        }
        t.localRotation = rot;
    }
    #endregion
}
