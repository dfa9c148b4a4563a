using System.Collections.Generic;

/// <summary>
/// One room of the dungeon: its place on the grid (lin across, col up), its doors and its state.
/// </summary>
public class RoomData
{
    public RoomType roomType;
    public List<Room> connections = new List<Room>();
    public int index;
    public int spawnDist;
    public int lin;
    public int col;
    public bool shadow;
    public bool isCleared;
    public int roomInteriorIndex;
    public MinimapRoom minimapRoom;
}
