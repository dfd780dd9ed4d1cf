/// <summary>
/// Directions a DirectionTask can turn to; saved as int.
/// </summary>
public enum Direction
{
    Forward = 0,
    Back,
    Left,
    Right,
    Camera
}
