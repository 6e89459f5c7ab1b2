/// <summary>
/// The parts of the player's rig, matched by poses to freeze them.
/// </summary>
public enum Limbs
{
    Body,
    Hips,
    LeftForeArm,
    RightHand
}
