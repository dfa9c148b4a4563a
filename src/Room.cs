/// <summary>
/// The side of a room that a door is on.
/// </summary>
public enum Room
{
    Up,
    Down,
    Left,
    Right
}
