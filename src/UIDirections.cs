/// <summary>
/// The canvas edge a UI object moves in from or out to.
/// </summary>
public enum UIDirections
{
    Up,
    Down,
    Left,
    Right
}
