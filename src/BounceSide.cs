/// <summary>
/// The trampoline pad that was pressed.
/// </summary>
public enum BounceSide
{
    Left,
    Right,
    Center
}
