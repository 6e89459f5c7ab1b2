/// <summary>
/// Which side the player holds on to; poses are picked by status and side.
/// </summary>
public enum Side
{
    Left,
    Right,
    Mid,
    Any
}
