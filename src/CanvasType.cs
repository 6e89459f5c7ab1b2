/// <summary>
/// Menu canvases; Universal is shown alongside every switch.
/// </summary>
public enum CanvasType
{
    Universal,
    MainMenu,
    LevelSelect
}
