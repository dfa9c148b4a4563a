/*
 * Starts a dungeon with Play.Begin and drives it through the host's text commands. Each test then
 * checks the scene's tilemaps, rooms and game singletons: the room layout and its doors, a regular
 * room's fight and reward, treasure and shop rooms, pickups and the boss portal. RoomTiles and
 * Walls look up their tilemaps by name on every read, so each read sees the scene as it is at that
 * moment.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class DungeonTests
{
    private static Tilemap RoomTiles => GameObject.Find("RoomTiles").GetComponent<Tilemap>();
    private static Tilemap Walls => GameObject.Find("Walls").GetComponent<Tilemap>();

    /// <summary>A cell of the door gap on that side of the room.</summary>
    private static Vector3Int Gap(RoomData room, Room side) => new Vector3Int(
        room.lin * 20 + (side == Room.Left ? 0 : side == Room.Right ? 15 : 7), room.col * 14 + (side == Room.Down ? 0 : side == Room.Up ? 9 : 4));

    [Fact]
    public void TheDungeonHasOneOfEachSpecialRoomTheBossFarthestAndDoorsBothWaysInItsWalls()
    {
        Host host = Play.Begin();
        Assert.Contains("room 7", host.Run("look"));
        var rooms = Play.Rooms;
        Assert.Equal(RoomType.Spawn, rooms[0].roomType);
        // There must be exactly one Spawn, Boss, Shop and Treasure room and four Regular ones,
        // eight in all, which the RoomScript count at the end also expects.
        Assert.Equal(new[] { 1, 1, 1, 1, 4 }, new[] { RoomType.Spawn, RoomType.Boss, RoomType.Shop, RoomType.Treasure, RoomType.Regular }.Select(type => rooms.Count(room => room.roomType == type)));
        // Ties are allowed: the boss room need only be as far from spawn as the farthest room, not
        // farther than all others.
        Assert.Equal(rooms.Max(room => room.spawnDist), Play.Room(RoomType.Boss).spawnDist);
        foreach (RoomData room in rooms)
        {
            foreach (Room side in room.connections)
            {
                Room back = side == Room.Up ? Room.Down : side == Room.Down ? Room.Up : side == Room.Left ? Room.Right : Room.Left;
                // Single demands exactly one neighbour one step that way with the opposite door,
                // so a door leading nowhere or only one way fails. For side Right it looks for lin
                // + 1 at the same col with a Left door.
                RoomData other = rooms.Single(next => next.connections.Contains(back) && next.lin - room.lin == (side == Room.Right ? 1 : side == Room.Left ? -1 : 0)
                    && next.col - room.col == (side == Room.Up ? 1 : side == Room.Down ? -1 : 0));
                // Every door joins rooms whose spawn distances differ by one, so no door links two
                // rooms at the same distance.
                Assert.Equal(1, System.Math.Abs(other.spawnDist - room.spawnDist));
                // The door's gap cell must be empty in RoomTiles, while the room's corner cell
                // checked below must be filled.
                Assert.False(RoomTiles.HasTile(Gap(room, side)));
            }
            Assert.True(RoomTiles.HasTile(new Vector3Int(room.lin * 20, room.col * 14)));
        }
        Assert.Equal(8, GameObject.Find("Rooms").GetComponentsInChildren<RoomScript>().Length);
    }

    [Fact]
    public void ARegularRoomFillsShutsItsDoorsAndOnlyTheLastDeathClearsIt()
    {
        Host host = Play.Begin();
        RoomData room = Play.Room(RoomType.Regular);
        Play.GoTo(host, room);
        // Entering a regular room fills it with five to nine enemies, shows its minimap room and
        // puts a wall tile in its first door's gap.
        Assert.InRange(Play.Enemies.Count, 5, 9);
        Assert.True(room.minimapRoom.gameObject.activeSelf);
        Assert.True(Walls.HasTile(Gap(room, room.connections[0])));

        int count = Play.Enemies.Count;
        // Until the last enemy dies, the room stays uncleared, the door stays shut and nothing has
        // dropped.
        while (Play.Enemies.Count > 0)
        {
            Assert.False(room.isCleared);
            Assert.True(Walls.HasTile(Gap(room, room.connections[0])));
            Assert.Empty(Play.WorldItems);
            Play.Fight(host);
        }
        Play.Clear(host, room);
        Assert.False(Walls.HasTile(Gap(room, room.connections[0])));
        // Five coins per enemy: seven enemies give 35.
        Assert.Equal(5 * count, XPManager.Instance.GetCoins());
        WorldItem medkit = Play.WorldItems.Single();
        Assert.Equal(host.assets.medkit, medkit.Get("item"));

        float health = Play.Health.GetHealth();
        Play.WalkTo(host, medkit.transform.position);
        host.Run("wait 1");
        Assert.True(medkit == null);
        // The medkit heals 30, capped at 100: from 60 it gives 90, from 85 only 100.
        Assert.Equal(System.Math.Min(100, health + 30), Play.Health.GetHealth());
    }

    [Fact]
    public void TreasureAndShopRoomsFillOnceAndAreClearedAtOnce()
    {
        Host host = Play.Begin();
        RoomData treasure = Play.Room(RoomType.Treasure);
        Play.GoTo(host, treasure, true);
        // The treasure room is cleared as soon as it holds two to four items, and visiting it and
        // the shop again must add none.
        int items = Play.WorldItems.Count;
        Assert.InRange(items, 2, 4);
        Assert.True(treasure.isCleared);
        RoomData shop = Play.Room(RoomType.Shop);
        Play.GoTo(host, shop, true);
        Assert.True(shop.isCleared);
        Play.GoTo(host, treasure, true);
        Play.GoTo(host, shop, true);
        Assert.Equal(items, Play.WorldItems.Count);
        Assert.Single(Engine.SceneObjects, thing => thing.GetComponent<ShopKeeper>() != null);
        host.Run("press T");
        Assert.Equal(3, InventoryManager.Instance.GetShopSlotsItem().Count(item => item != null));
    }

    [Fact]
    public void ItemsArePickedUpIntoTheFirstFreeSlotUntilTheInventoryIsFull()
    {
        Host host = Play.Begin();
        Play.GoTo(host, Play.Room(RoomType.Treasure), true);
        WorldItem first = Play.WorldItems.First(item => (Item)item.Get("item") != host.assets.medkit);
        Item taken = (Item)first.Get("item");
        Play.WalkTo(host, first.transform.position);
        host.Run("wait 1");
        Assert.True(first == null);
        Assert.Equal(taken, InventoryManager.Instance.GetInventorySlotsItem()[0]);

        // Seven bows after the first pickup fill slots 1 to 7, so with eight slots taken the next
        // item must stay on the floor.
        for (int i = 1; i < 8; i++)
        {
            InventoryManager.Instance.AddItem(host.assets.bow);
        }
        WorldItem next = Play.WorldItems.First(item => (Item)item.Get("item") != host.assets.medkit);
        Play.WalkTo(host, next.transform.position);
        host.Run("wait 1");
        Assert.True(next != null);
    }

    [Fact]
    public void TheBossLeavesAPortalToTheNextLevelWithAHigherScale()
    {
        Host host = Play.Begin();
        RoomData boss = Play.Room(RoomType.Boss);
        Play.GoTo(host, boss, true);
        Assert.Single(Play.Enemies, enemy => enemy is BossScript);
        Play.Clear(host, boss);
        Assert.Contains("Portal", host.Run("look"));

        // Steps toward the boss room's centre at most 100 times, stopping as soon as the level is
        // no longer 1.
        for (int i = 0; i < 100 && RoomGenerator.Instance.GetCurrentLevel() == 1; i++)
        {
            Play.Step(host, Play.Centre(boss), 3);
        }
        Assert.Equal((2, 1.5f), (RoomGenerator.Instance.GetCurrentLevel(), RoomGenerator.Instance.GetScale()));
        Assert.Contains("room: 0 Spawn", host.Run("wait 1"));
        Play.GoTo(host, Play.Room(RoomType.Regular));
        // Every enemy in the new level's regular room has exactly 15 health and damage from 4.5 to
        // 9.
        Assert.All(Play.Enemies, enemy => Assert.Equal((15f, 4.5f, 9f), (enemy.GetHealth(), enemy.GetDamageLower(), enemy.GetDamageUpper())));
    }
}
