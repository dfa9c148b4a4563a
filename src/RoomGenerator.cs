using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// Lays out each level's rooms on a grid and builds them: walls with door gaps, an interior, a
/// trigger box and a minimap mark per room. Each level after the first scales the enemies up.
/// </summary>
public class RoomGenerator : MonoBehaviour
{
    public static RoomGenerator Instance { get; private set; }

    public List<RoomData> rooms = new List<RoomData>();

    [SerializeField] private Tilemap roomTilemap;
    [SerializeField] private Tilemap wallsTilemap;
    [SerializeField] private TileBase wallTile;
    [SerializeField] private GameObject roomParent;
    [SerializeField] private RoomScript roomPrefab;
    [SerializeField] private MinimapRoom minimapRoomPrefab;
    [SerializeField] private Transform minimapParent;
    [SerializeField] private GameObject[] interiorPrefabs;
    [SerializeField] private GameObject player;
    [SerializeField] private int roomCount;
    [SerializeField] private BoundsInt roomArea;
    /// <summary>
    /// Room pitch in cells, larger than the room area so that the player leaves one room before
    /// entering the next.
    /// </summary>
    [SerializeField] private int constLin;
    [SerializeField] private int constCol;
    [SerializeField] private float scaleStep;

    private int currentLevel = 1;
    private float scale = 1f;

    void Awake()
    {
        Instance = this;
    }

    public BoundsInt GetRoomArea()
    {
        return roomArea;
    }

    public int GetConstLin()
    {
        return constLin;
    }

    public int GetConstCol()
    {
        return constCol;
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    public float GetScale()
    {
        return scale;
    }

    /// <summary>
    /// Takes back the level and scale of a loaded save.
    /// </summary>
    public void SetLevelAndScale(int level, float newScale)
    {
        currentLevel = level;
        scale = newScale;
    }

    public List<RoomData> getRoomData()
    {
        return rooms;
    }

    public void setRoomData(List<RoomData> roomData)
    {
        rooms = roomData;
    }

    public void ResetAll()
    {
        Clear();
        currentLevel = 1;
        scale = 1f;
        Generate();
    }

    public void NextLevel()
    {
        Clear();
        currentLevel++;
        scale += scaleStep;
        Generate();
    }

    /// <summary>
    /// Removes the spawns, the tiles and the room objects, and starts an empty room list.
    /// </summary>
    public void Clear()
    {
        SpawnInRoom.Instance.ResetAll();
        roomTilemap.ClearAllTiles();
        wallsTilemap.ClearAllTiles();
        foreach (Transform child in roomParent.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in minimapParent)
        {
            Destroy(child.gameObject);
        }
        rooms = new List<RoomData>();
    }

    /// <summary>
    /// Each new room goes beside a random earlier one, with doors both ways, so spawnDist is one more
    /// than that room's. The farthest room holds the boss; one other is the shop and one the treasure.
    /// </summary>
    private void Generate()
    {
        rooms.Add(new RoomData { roomType = RoomType.Spawn });
        while (rooms.Count < roomCount)
        {
            RoomData from = rooms[Random.Range(0, rooms.Count)];
            Room side = (Room)Random.Range(0, 4);
            int lin = from.lin + (side == Room.Right ? 1 : side == Room.Left ? -1 : 0);
            int col = from.col + (side == Room.Up ? 1 : side == Room.Down ? -1 : 0);
            if (rooms.Exists(room => room.lin == lin && room.col == col))
            {
                continue;
            }
            RoomData newRoom = new RoomData { roomType = RoomType.Regular, index = rooms.Count, spawnDist = from.spawnDist + 1, lin = lin, col = col };
            from.connections.Add(side);
            newRoom.connections.Add(side == Room.Up ? Room.Down : side == Room.Down ? Room.Up : side == Room.Left ? Room.Right : Room.Left);
            rooms.Add(newRoom);
        }

        RoomData boss = rooms[0];
        foreach (RoomData room in rooms)
        {
            if (room.spawnDist > boss.spawnDist)
            {
                boss = room;
            }
        }
        boss.roomType = RoomType.Boss;
        PickRegularRoom().roomType = RoomType.Shop;
        PickRegularRoom().roomType = RoomType.Treasure;

        foreach (RoomData room in rooms)
        {
            room.roomInteriorIndex = Random.Range(0, interiorPrefabs.Length);
            RegenerateRoomFromSave(room);
        }
        SpawnInRoom.Instance.ListenToRooms();
        player.transform.position = RoomCentre(rooms[0]);
    }

    private RoomData PickRegularRoom()
    {
        List<RoomData> regularRooms = rooms.FindAll(room => room.roomType == RoomType.Regular);
        return regularRooms[Random.Range(0, regularRooms.Count)];
    }

    /// <summary>
    /// Builds one room from its data: walls round its area with a gap at each door, its interior at
    /// its corner, its trigger box and its minimap mark.
    /// </summary>
    public void RegenerateRoomFromSave(RoomData room)
    {
        SetBorder(room, roomTilemap, false);
        GameObject interior = Instantiate(interiorPrefabs[room.roomInteriorIndex], roomTilemap.CellToWorld(Corner(room)), Quaternion.identity);
        interior.transform.SetParent(roomParent.transform);

        RoomScript roomScript = Instantiate(roomPrefab, RoomCentre(room), Quaternion.identity);
        roomScript.transform.SetParent(roomParent.transform);
        roomScript.GetComponent<BoxCollider2D>().size = new Vector2(roomArea.size.x, roomArea.size.y);
        roomScript.SetRoomIndex(room.index);

        room.minimapRoom = Instantiate(minimapRoomPrefab, minimapParent);
        room.minimapRoom.transform.localPosition = new Vector3(room.lin, room.col);
        room.minimapRoom.Hide();
    }

    /// <summary>
    /// Shuts the room's doors with wall tiles across their gaps.
    /// </summary>
    public void SpawnWalls(RoomData room)
    {
        SetBorder(room, wallsTilemap, true);
    }

    /// <summary>
    /// Puts wall tiles on the border cells of the room that are door gaps, or on those that are not.
    /// </summary>
    private void SetBorder(RoomData room, Tilemap tilemap, bool doorGaps)
    {
        int width = roomArea.size.x;
        int height = roomArea.size.y;
        Vector3Int corner = Corner(room);
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                bool border = x == 0 || y == 0 || x == width - 1 || y == height - 1;
                if (border && IsDoorGap(room, x, y) == doorGaps)
                {
                    tilemap.SetTile(new Vector3Int(corner.x + x, corner.y + y), wallTile);
                }
            }
        }
    }

    /// <summary>
    /// A door gap is the two middle cells of a side that has a door.
    /// </summary>
    private bool IsDoorGap(RoomData room, int x, int y)
    {
        int width = roomArea.size.x;
        int height = roomArea.size.y;
        bool middleX = x == width / 2 - 1 || x == width / 2;
        bool middleY = y == height / 2 - 1 || y == height / 2;
        return (room.connections.Contains(Room.Down) && y == 0 && middleX)
            || (room.connections.Contains(Room.Up) && y == height - 1 && middleX)
            || (room.connections.Contains(Room.Left) && x == 0 && middleY)
            || (room.connections.Contains(Room.Right) && x == width - 1 && middleY);
    }

    private Vector3Int Corner(RoomData room)
    {
        return new Vector3Int(room.lin * constLin, room.col * constCol);
    }

    private Vector3 RoomCentre(RoomData room)
    {
        return roomTilemap.CellToWorld(Corner(room)) + new Vector3(roomArea.size.x / 2f, roomArea.size.y / 2f);
    }
}
