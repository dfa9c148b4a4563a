/// <summary>
/// Lists five room kinds; Spawn is listed first, so an unassigned RoomType defaults to Spawn.
/// </summary>
public enum RoomType
{
    Spawn,
    Regular,
    Boss,
    Shop,
    Treasure
}
