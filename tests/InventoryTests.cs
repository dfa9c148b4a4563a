/*
 * Works the inventory, shop and tooltips through the host's key, drag and hover commands, with
 * slots named such as inventory0, armour, artefact, weapon1, shop0 and trash. After each step it
 * checks InventoryManager's slots, the player's stats and Time.timeScale. Stats snapshots seven
 * player values as one tuple, so a test can compare the whole set before an item goes on and after
 * it comes off.
 */
using System;
using UnityEngine;
using Xunit;

public class InventoryTests
{
    /// <summary>Max health, def, damage buff, max mana, mana regen and the speed and cooldown multipliers.</summary>
    public static (float, float, float, float, float, double, double) Stats()
    {
        // The speed and cooldown multipliers are rounded to four places, so a value multiplied by
        // an item's factor and divided back can differ in its last bits and still compare equal.
        // The other five values must return exactly. Get returns an object, so these casts need a
        // boxed float.
        GameObject player = Play.Player;
        return (player.GetComponent<DefensiveStats>().GetMaxHealth(), player.GetComponent<DefensiveStats>().GetDef(),
            player.GetComponent<OffensiveStats>().GetDamageBuff(), player.GetComponent<PlayerManaStats>().GetMaxMana(),
            player.GetComponent<PlayerManaStats>().GetManaRegen(), Math.Round((float)player.GetComponent<MovementScript>().Get("speedMultiplier"), 4),
            Math.Round((float)player.GetComponent<AbilityUse>().Get("cooldownMultiplier"), 4));
    }

    [Fact]
    public void TheChosenStarterWeaponIsEquippedAndTheDungeonMade()
    {
        Host host = Play.Start();
        host.Run("click Play");
        // Weapon 3 on the starter screen gives the Spear, which must sit in weapon slot 0 with
        // damage 8, range 1 and delay 0.45.
        host.Run("click Weapon 3");
        string screen = host.Run("click Start");

        Assert.Contains("panels: HUD, Minimap\n", screen);
        Assert.Equal("Spear", InventoryManager.Instance.GetWeaponSlotsItem()[0].name);
        Weapon weapon = Play.Player.GetComponentInChildren<Weapon>();
        Assert.Equal((8f, 1f, 0.45f), ((float)weapon.Get("attackDamage"), (float)weapon.Get("attackRange"), (float)weapon.Get("attackDelay")));
        Assert.Equal(8, Play.Rooms.Count);
        // The comparison goes through Vector2's ==, so only x and y count and they must match
        // within 1e-5.
        Assert.True(Play.Centre(Play.Rooms[0]) == Play.Player.transform.position);
    }

    [Fact]
    public void TheInventoryPausesAndArmorPutOnAddsItsStatsAndTakenOffRemovesThem()
    {
        Host host = Play.Begin();
        Assert.Contains("Inventory", host.Run("press Tab"));
        Assert.Equal(0, Time.timeScale);
        InventoryManager.Instance.AddItem(host.assets.chainmail);
        ArmorStats.ArmorStat armor = host.assets.chainmail.armorStats.GetArmorStat();
        Assert.True(armor.isSet);

        host.Run("drag inventory0 armour");
        Assert.Equal("Chainmail", InventoryManager.Instance.GetArmourSlotItem().name);
        // Worn armour adds its stats to a base of 100 health and 0 def: armour with maxHealth 20
        // and def 5 gives (120, 5), and taking it off returns both to (100, 0).
        Assert.Equal((100 + armor.maxHealth, armor.def), (Play.Health.GetMaxHealth(), Play.Health.GetDef()));
        host.Run("drag armour inventory3");
        Assert.Equal("Chainmail", InventoryManager.Instance.GetInventorySlotsItem()[3].name);
        Assert.Equal((100f, 0f), (Play.Health.GetMaxHealth(), Play.Health.GetDef()));
        host.Run("press Tab");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EachArtifactPutOnChangesTheStatsAndTakenOffLeavesThemAsBefore()
    {
        Host host = Play.Begin();
        host.Run("press Tab");
        var before = Stats();
        // Each artifact enters slot 0 and is trashed after its check, which frees slot 0 for the
        // next one. If it stayed, the next AddItem would land in slot 1 and the drags would move
        // the wrong item.
        foreach (Item artifact in new[] { host.assets.glassCannon, host.assets.manaGod, host.assets.ninja, host.assets.bruteForce, host.assets.powerUp, host.assets.sittingDuck, host.assets.tank })
        {
            InventoryManager.Instance.AddItem(artifact);
            host.Run("drag inventory0 artefact");
            Assert.NotEqual(before, Stats());
            host.Run("drag artefact inventory0");
            Assert.Equal(before, Stats());
            host.Run("drag inventory0 trash");
        }
    }

    [Fact]
    public void AnItemGoesBackFromAWrongSlotOrASwapThatDoesNotFitASwapMovesStatsAndTheTrashTakesWornStatsOff()
    {
        Host host = Play.Begin();
        host.Run("press Tab");
        InventoryManager.Instance.AddItem(host.assets.chainmail);
        InventoryManager.Instance.AddItem(host.assets.leatherArmor);
        // Armour dragged onto a weapon slot is refused and goes back to inventory slot 0.
        host.Run("drag inventory0 weapon1");
        Assert.Equal("Chainmail", InventoryManager.Instance.GetInventorySlotsItem()[0].name);
        Assert.Null(InventoryManager.Instance.GetWeaponSlotsItem()[1]);

        host.Run("drag inventory0 armour");
        // Dropping the leather armour on the worn chainmail swaps them: the chainmail goes to
        // inventory slot 1, where the leather came from, and only the leather's stats stay on.
        host.Run("drag inventory1 armour");
        ArmorStats.ArmorStat leather = host.assets.leatherArmor.armorStats.GetArmorStat();
        Assert.Equal("Leather Armor", InventoryManager.Instance.GetArmourSlotItem().name);
        Assert.Equal("Chainmail", InventoryManager.Instance.GetInventorySlotsItem()[1].name);
        Assert.Equal((100 + leather.maxHealth, leather.def), (Play.Health.GetMaxHealth(), Play.Health.GetDef()));

        // Trash destroys the item, so the slot is empty and the trash slot keeps no child.
        host.Run("drag inventory1 trash");
        Assert.Null(InventoryManager.Instance.GetInventorySlotsItem()[1]);
        Assert.Equal(0, GameObject.Find("trash").transform.childCount);

        InventoryManager.Instance.AddItem(host.assets.glassCannon);
        // The Glass Cannon cannot go into the armour slot, so this swap is refused. Both items
        // stay where they were, inventory0 still holds one child and the leather's stats stay on.
        host.Run("drag armour inventory0");
        Assert.Equal(("Leather Armor", "Glass Cannon"), (InventoryManager.Instance.GetArmourSlotItem().name, InventoryManager.Instance.GetInventorySlotsItem()[0].name));
        Assert.Equal(1, GameObject.Find("inventory0").transform.childCount);
        Assert.Equal((100 + leather.maxHealth, leather.def), (Play.Health.GetMaxHealth(), Play.Health.GetDef()));
        host.Run("drag armour trash");
        Assert.Null(InventoryManager.Instance.GetArmourSlotItem());
        Assert.Equal((100f, 0f), (Play.Health.GetMaxHealth(), Play.Health.GetDef()));
    }

    [Fact]
    public void TooltipsShowTheItemsStats()
    {
        Host host = Play.Begin();
        host.Run("press Tab");
        // The armour tooltip below is built from the leather's own stats rather than from fixed
        // numbers.
        Assert.Contains("tooltip: 6 atk, 0.8 range, 1 atkSpeed, 5 knockback, Spin Slash", host.Run("hover weapon0"));
        InventoryManager.Instance.AddItem(host.assets.glassCannon);
        InventoryManager.Instance.AddItem(host.assets.leatherArmor);
        Assert.Contains("tooltip: -20 hp, +30 atk%", host.Run("hover inventory0"));
        ArmorStats.ArmorStat leather = host.assets.leatherArmor.armorStats.GetArmorStat();
        Assert.Contains($"tooltip: {leather.maxHealth} hp, {leather.def} def, x{leather.movementSpeed} speed", host.Run("hover inventory1"));
        Assert.DoesNotContain("tooltip", host.Run("look"));
    }

    [Fact]
    public void TheShopSendsTheItemBackWhenCoinsAreShortAndOtherwiseTakesThePrice()
    {
        Host host = Play.Begin();
        Play.GoTo(host, Play.Room(RoomType.Shop));
        Assert.Contains("Shop", host.Run("press T"));
        int price = InventoryManager.Instance.GetCoinCost();
        Assert.InRange(price, 100, 139);
        Item offered = InventoryManager.Instance.GetShopSlotsItem()[0];

        // With no coins the purchase is refused and the item stays in shop slot 0. Given the price
        // plus 5, the same drag buys it and leaves exactly 5, so coins start at zero here.
        host.Run("drag shop0 inventory1");
        Assert.Equal(offered, InventoryManager.Instance.GetShopSlotsItem()[0]);
        Assert.Null(InventoryManager.Instance.GetInventorySlotsItem()[1]);
        XPManager.Instance.AddCoins(price + 5);
        host.Run("drag shop0 inventory1");
        Assert.Equal(offered, InventoryManager.Instance.GetInventorySlotsItem()[1]);
        Assert.Equal(5, XPManager.Instance.GetCoins());
    }
}
