/// <summary>
/// What the player is doing; each movement state handles one of these.
/// </summary>
public enum Status
{
    Default,
    InAir,
    OnWall,
    OnSling,
    InCannon
}
