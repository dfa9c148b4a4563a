/*
 * Exercises saving with keypad divide and loading with keypad multiply. Loading restores the
 * player's position, health and mana, the room layout, the level and its scale, and the inventory
 * slots. The save survives a fresh Play.Start on the same persistent data folder. The tests also
 * check that a corrupt save file is treated as absent and that gear bonuses are applied once on
 * load.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void LoadingBringsBackThePlayerAsSaved()
    {
        Host host = Play.Begin();
        host.Run("hold D 20");
        host.Run("press KeypadDivide");
        Vector2 saved = Play.Player.transform.position;
        Play.GoTo(host, Play.Room(RoomType.Regular));
        while (Play.Health.GetHealth() == 100)
        {
            host.Run("wait 1");
        }

        host.Run("press KeypadMultiply");
        Assert.True(saved == Play.Player.transform.position);
        Assert.Equal(100, Play.Health.GetHealth());
        Assert.Equal(100, Play.Player.GetComponent<PlayerManaStats>().GetMana());
    }

    /// <summary>
    /// Flattens every room's index, type, grid position, connections and cleared flag into one
    /// string, so two layouts compare with a single equality.
    /// </summary>
    private static string Layout => string.Join("; ", Play.Rooms.Select(room => $"{room.index} {room.roomType} {room.lin},{room.col} {string.Join(",", room.connections)} {room.isCleared}"));

    [Fact]
    public void AGameStartedWithASaveLoadsThePlayerAndTheRooms()
    {
        Host host = Play.Begin();
        // Moving to the next level before saving lets the reload prove that the level and scale
        // come from the file: (2, 1.5).
        RoomGenerator.Instance.NextLevel();
        Play.GoTo(host, Play.Room(RoomType.Treasure));
        host.Run("press KeypadDivide");
        Vector2 saved = Play.Player.transform.position;
        string layout = Layout;
        Assert.True(Play.Room(RoomType.Treasure).isCleared);

        // Starts a new program on the same data folder, so only the file carries the state across.
        host = Play.Start(2, Application.persistentDataPath);
        host.Run("click Play");
        Assert.True(saved == Play.Player.transform.position);
        Assert.Equal(layout, Layout);
        // Eight rooms after loading means the loaded layout replaces the generated one instead of
        // adding to it.
        Assert.Equal(8, GameObject.Find("Rooms").GetComponentsInChildren<RoomScript>().Length);
        Assert.Equal((2, 1.5f), (RoomGenerator.Instance.GetCurrentLevel(), RoomGenerator.Instance.GetScale()));
    }

    [Fact]
    public void AfterTheMainMenuANewGameSavesWithTheNewScenesSound()
    {
        Host host = Play.Begin();
        host.Run("press Escape");
        host.Run("click MainMenu");
        host.Run("click Play");
        host.Run("click Weapon 1");
        host.Run("click Start");
        host.Run("press KeypadDivide");
        AudioManager audio = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManager>();
        // The newest clip on the new scene's sfx source must be the load asset.
        Assert.Equal(host.assets.load, ((AudioSource)audio.Get("sfxSource")).playedClips.Last());
    }

    [Fact]
    public void ABrokenSaveCountsAsNone()
    {
        Host host = Play.Begin();
        // Unparsable JSON is written over gamesave.dat. The load below must then leave the
        // position and the eight rooms untouched.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "gamesave.dat"), "{ not json");
        host.Run("hold D 20");
        host.Run("wait 1");
        Vector2 position = Play.Player.transform.position;
        host.Run("press KeypadMultiply");
        Assert.True(position == Play.Player.transform.position);
        Assert.Equal(8, Play.Rooms.Count);
    }

    [Fact]
    public void LoadingBringsBackTheItemsInTheirSlots()
    {
        Host host = Play.Begin();
        host.Run("press Tab");
        foreach (Item item in new[] { host.assets.chainmail, host.assets.tank, host.assets.bow })
        {
            InventoryManager.Instance.AddItem(item);
        }
        // Chainmail goes to armour and Tank to artefact before the save. Afterwards the armour is
        // trashed and the Bow moved from slot 2 to slot 5, and the load must undo both.
        host.Run("drag inventory0 armour");
        host.Run("drag inventory1 artefact");
        host.Run("press Tab");
        host.Run("press KeypadDivide");
        host.Run("press Tab");
        host.Run("drag armour trash");
        host.Run("drag inventory2 inventory5");

        host.Run("press KeypadMultiply");
        InventoryManager inventory = InventoryManager.Instance;
        Assert.Equal(("Chainmail", "Tank", "Sword"), (inventory.GetArmourSlotItem().name, inventory.GetArtefactSlotItem().name, inventory.GetWeaponSlotsItem()[0].name));
        Assert.Equal("Bow", inventory.GetInventorySlotsItem()[2].name);
        Assert.Null(inventory.GetInventorySlotsItem()[5]);
    }

    private static (float, float) HealthAndMana => (Play.Health.GetHealth(), Play.Player.GetComponent<PlayerManaStats>().GetMana());

    [Fact]
    public void WornGearIsCountedOnceWhenLoadedWhateverIsWornThenAndAtAStartWithTheSave()
    {
        Host host = Play.Begin();
        host.Run("press Tab");
        foreach (Item item in new[] { host.assets.chainmail, host.assets.tank, host.assets.plateArmor, host.assets.manaGod })
        {
            InventoryManager.Instance.AddItem(item);
        }
        host.Run("drag inventory0 armour");
        host.Run("drag inventory1 artefact");
        host.Run("press KeypadDivide");
        // Snapshot of the derived stats together with health and mana, taken at the moment of
        // saving.
        var saved = (InventoryTests.Stats(), HealthAndMana);
        host.Run("drag inventory2 armour");
        host.Run("drag inventory3 artefact");
        // Wearing different gear must change the snapshot, or the load check below would prove
        // nothing.
        Assert.NotEqual(saved, (InventoryTests.Stats(), HealthAndMana));

        host.Run("press KeypadMultiply");
        // Matching exactly shows that loading replaces the worn gear's bonuses instead of adding
        // the saved gear on top.
        Assert.Equal(saved, (InventoryTests.Stats(), HealthAndMana));

        // A new program rolls the armor's stats anew when the save puts it on: its def and speed
        // are the new roll's, counted once, and every other stat is as saved.
        host = Play.Start(2, Application.persistentDataPath);
        host.Run("click Play");
        ArmorStats.ArmorStat armor = host.assets.chainmail.armorStats.GetArmorStat();
        var stats = InventoryTests.Stats();
        // Fields 2 and 6 are copied from the snapshot, so this compares only the stats that must
        // match the save.
        Assert.Equal(saved, ((stats.Item1, saved.Item1.Item2, stats.Item3, stats.Item4, stats.Item5, saved.Item1.Item6, stats.Item7), HealthAndMana));
        // For example, def 5 and speed 1 would have to read (7, 0.85).
        Assert.Equal((armor.def + 2, Math.Round(armor.movementSpeed * 0.85f, 4)), (stats.Item2, stats.Item6));
    }
}
