using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's host as a player would. The engine's state is static, so
/// the tests run one at a time, each seeded and with a save folder of its own.
/// </summary>
public static class Play
{
    public static Host Start(int seed = 1, string folder = null)
    {
        folder ??= Path.Combine(Path.GetTempPath(), "dungeon-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Host host = new Host(folder);
        UnityEngine.Random.InitState(seed);
        return host;
    }

    /// <summary>Play, the sword, Start: the player stands in the spawn room of a new dungeon.</summary>
    public static Host Begin(int seed = 1)
    {
        Host host = Start(seed);
        host.Run("click Play");
        host.Run("click Weapon 2");
        host.Run("click Start");
        return host;
    }

    public static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    public static DefensiveStats Health => Player.GetComponent<DefensiveStats>();
    public static List<RoomData> Rooms => RoomGenerator.Instance.rooms;
    public static RoomData Room(RoomType type) => Rooms.First(room => room.roomType == type);
    public static Vector2 Centre(RoomData room) => new Vector2(room.lin * 20 + 8, room.col * 14 + 5);
    public static List<EnemyScript> Enemies => Engine.SceneObjects.Select(thing => thing.GetComponent<EnemyScript>()).Where(enemy => enemy != null).ToList();
    public static List<WorldItem> WorldItems => Engine.SceneObjects.Select(thing => thing.GetComponent<WorldItem>()).Where(item => item != null).ToList();

    /// <summary>
    /// Walks through the doors, room by room, to the centre of the target room; with fight, clears
    /// each room on the way that fills with enemies and picks up its medkit.
    /// </summary>
    public static void GoTo(Host host, RoomData target, bool fight = false)
    {
        RoomData start = Rooms.First(room => Vector2.Distance(Centre(room), Player.transform.position) < 9);
        Dictionary<RoomData, RoomData> cameFrom = new Dictionary<RoomData, RoomData> { [start] = null };
        Queue<RoomData> queue = new Queue<RoomData>(new[] { start });
        while (queue.Count > 0)
        {
            RoomData room = queue.Dequeue();
            foreach (Room side in room.connections)
            {
                int lin = room.lin + (side == global::Room.Right ? 1 : side == global::Room.Left ? -1 : 0);
                int col = room.col + (side == global::Room.Up ? 1 : side == global::Room.Down ? -1 : 0);
                RoomData next = Rooms.First(other => other.lin == lin && other.col == col);
                if (cameFrom.TryAdd(next, room))
                {
                    queue.Enqueue(next);
                }
            }
        }
        List<RoomData> path = new List<RoomData>();
        for (RoomData room = target; room != start; room = cameFrom[room])
        {
            path.Insert(0, room);
        }
        foreach (RoomData room in path)
        {
            WalkTo(host, Centre(room));
            if (fight && room != target && room.roomType == RoomType.Regular && !room.isCleared)
            {
                Clear(host, room);
                WalkTo(host, WorldItems.First().transform.position);
            }
        }
    }

    /// <summary>Holds, for up to max frames, the arrow key that leads to the point, across first; false once there.</summary>
    public static bool Step(Host host, Vector2 point, int max = 50)
    {
        Vector2 delta = point - (Vector2)Player.transform.position;
        bool across = Math.Abs(delta.x) >= 0.05f;
        if (!across && Math.Abs(delta.y) < 0.05f)
        {
            return false;
        }
        string key = across ? (delta.x > 0 ? "D" : "A") : (delta.y > 0 ? "W" : "S");
        host.Run($"hold {key} {Math.Clamp((int)Math.Round(Math.Abs(across ? delta.x : delta.y) / 0.1f), 1, max)}");
        return true;
    }

    public static void WalkTo(Host host, Vector2 point)
    {
        for (int i = 0; i < 200 && Step(host, point); i++)
        {
        }
    }

    /// <summary>Turns to the nearest enemy and swings at it once it is close; false while closing in.</summary>
    public static bool Strike(Host host)
    {
        EnemyScript enemy = Enemies.OrderBy(other => Vector2.Distance(other.transform.position, Player.transform.position)).FirstOrDefault();
        if (enemy == null)
        {
            host.Run("wait 5");
            return false;
        }
        Vector2 delta = enemy.transform.position - Player.transform.position;
        if (delta.magnitude > 1.2f)
        {
            Step(host, enemy.transform.position, 3);
            return false;
        }
        host.Run("press " + (Math.Abs(delta.x) > Math.Abs(delta.y) ? (delta.x > 0 ? "D" : "A") : (delta.y > 0 ? "W" : "S")));
        host.Run("press Mouse0");
        return true;
    }

    public static bool LevelUpShown => ((GameObject)XPManager.Instance.Get("LevelUpUI")).activeSelf;

    /// <summary>Takes the ability on offer, if there is one, then strikes.</summary>
    public static bool Fight(Host host)
    {
        if (LevelUpShown)
        {
            host.Run("click Take");
        }
        return Strike(host);
    }

    /// <summary>Fights until the room is cleared, taking each ability offered.</summary>
    public static void Clear(Host host, RoomData room)
    {
        for (int i = 0; i < 500 && !room.isCleared; i++)
        {
            if (Fight(host))
            {
                host.Run("wait 15");
            }
        }
        if (LevelUpShown)
        {
            host.Run("click Take");
        }
        Assert.True(room.isCleared);
    }

    /// <summary>Fights in a regular room until the first level-up is offered.</summary>
    public static void FightToLevelUp(Host host)
    {
        GoTo(host, Room(RoomType.Regular));
        for (int i = 0; i < 500 && !LevelUpShown; i++)
        {
            if (Strike(host))
            {
                host.Run("wait 15");
            }
        }
        Assert.True(LevelUpShown);
    }
}
