using UnityEngine;

/// <summary>
/// this class will be used in case we want to recreate our pose position an rotation
/// </summary>

[CreateAssetMenu(fileName = "NewPose", menuName = "Pose")]
public class Pose : ScriptableObject
{
    //each pose should be assigned to an action for better managing
    public Status pStatus;
    public Side side;
    /// <summary>
    /// Values are matched against LimbController.limb.
    /// </summary>
    public Limbs[] LimbsToFreeze; //an array of all the limbs that should be frozen to match the pose
    /// <summary>
    /// Indexed the same as the controller's ragdoll bodies; arrays shorter than that list would
    /// overflow in SetPose.
    /// </summary>
    [HideInInspector] public Vector3[] positions;
    [HideInInspector] public Quaternion[] rotations;
    public float transitionDuration = 0.5f;//the time to wait until reaching the pose
}
