/*
 * Builds, in its constructor, every asset the game code reads: one mixer, six named clips, a wall
 * tile, a blank sprite, five area-damage abilities, four weapons, three armors, seven artifacts
 * and a medkit. The private factories each create an object, fill its fields and, for abilities
 * and items, append it to the shared list, so creation order is also list order. All weapons hold
 * the same WeaponStats instance and all artifacts the same ArtifactStats instance, differing only
 * in their category. The two pools are fixed arrays of items made earlier in the constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Tilemaps;

/// <summary>
/// The project's assets, made as Unity would load them: items and their stats, abilities, clips, the
/// mixer and a tile. Art is missing, so every sprite is a blank placeholder.
/// </summary>
public class Assets
{
    /// <summary>
    /// The three strings are the same names Host.Screen later passes to GetFloat, so renaming one
    /// here means renaming it there too.
    /// </summary>
    public readonly AudioMixer mixer = new AudioMixer("ExpMaster", "ExpMusic", "ExpSFX");
    public readonly AudioClip background = Clip("Background");
    public readonly AudioClip enemyAttack = Clip("EnemyAttack");
    public readonly AudioClip bossDead = Clip("BossDead");
    public readonly AudioClip load = Clip("Load");
    public readonly AudioClip levelUp = Clip("LevelUp");
    /// <summary>
    /// Field initialisers run before the constructor body, so swing is already set when WeaponStat
    /// copies it into every weapon stat.
    /// </summary>
    public readonly AudioClip swing = Clip("Swing");
    public readonly Tile wallTile = ScriptableObject.CreateInstance<Tile>();
    public readonly Sprite blank = new Sprite { name = "Blank" };
    /// <summary>
    /// Filled in call order by Ability; DungeonScene hands a copy of this list to XPManager.
    /// </summary>
    public readonly List<AbilitySO> abilities = new List<AbilitySO>();
    /// <summary>
    /// Filled in call order by NewItem, 15 items in all; DungeonScene hands a copy to ItemDatabase.
    /// </summary>
    public readonly List<Item> items = new List<Item>();
    public readonly Item dagger, sword, spear, bow, leatherArmor, chainmail, plateArmor, medkit;
    public readonly Item glassCannon, manaGod, ninja, bruteForce, powerUp, sittingDuck, tank;
    public readonly Item[] shopPool, treasurePool;

    public Assets()
    {
        // Arguments after the name are cooldown, mana cost, type, radius, damage and knockback.
        // Pulse, for instance, costs 30 mana, waits 3 between uses and hits within 1.5 cells for 6
        // damage.
        AbilitySO pulse = Ability("Pulse", 3, 30, AbilitySO.AbilityType.Character, 1.5f, 6, 3);
        AbilitySO spinSlash = Ability("Spin Slash", 5, 40, AbilitySO.AbilityType.Weapon, 2, 9, 4);
        AbilitySO shockwave = Ability("Shockwave", 4, 35, AbilitySO.AbilityType.Character, 3, 5, 6);
        AbilitySO jolt = Ability("Jolt", 2, 20, AbilitySO.AbilityType.Character, 1.5f, 4, 2);
        // Slam is kept in no field, so it reaches the game only through the abilities list.
        Ability("Slam", 6, 25, AbilitySO.AbilityType.Character, 2.5f, 8, 5);

        // One entry per range class, each carrying that class's ability: short Jolt, medium Spin
        // Slash, long Shockwave, ranged Pulse.
        WeaponStats weaponStats = ScriptableObject.CreateInstance<WeaponStats>();
        // Order is damage, range, speed, delay, attack point position, knockback, ability: the
        // short-ranged row is 4 damage, 0.6 range, 1.5 speed, 0.2 delay, point at 0.6, knockback
        // 4.
        weaponStats.shortRanged = WeaponStat(4, 0.6f, 1.5f, 0.2f, 0.6f, 4, jolt);
        weaponStats.mediumRanged = WeaponStat(6, 0.8f, 1, 0.3f, 0.9f, 5, spinSlash);
        weaponStats.longRanged = WeaponStat(8, 1, 0.7f, 0.45f, 1.3f, 6, shockwave);
        weaponStats.ranged = WeaponStat(3, 0.5f, 2, 0.15f, 2, 2, pulse);
        dagger = Weapon("dagger", "Dagger", Item.WeaponCategory.ShortRange, weaponStats);
        sword = Weapon("sword", "Sword", Item.WeaponCategory.MediumRange, weaponStats);
        spear = Weapon("spear", "Spear", Item.WeaponCategory.LongRange, weaponStats);
        bow = Weapon("bow", "Bow", Item.WeaponCategory.Ranged, weaponStats);

        leatherArmor = Armor("leather", "Leather Armor");
        chainmail = Armor("chainmail", "Chainmail");
        plateArmor = Armor("plate", "Plate Armor");

        // Order is maxHealth, def, damageBuff, maxMana, manaRegen, cooldownReduction,
        // movementSpeed. Each named entry differs from empty only where it sets a value:
        // glassCannnon is -20 max health and 30 damage buff, with the rest as in empty.
        ArtifactStats artifactStats = ScriptableObject.CreateInstance<ArtifactStats>();
        artifactStats.empty = ArtifactStat(0, 0, 0, 0, 0, 1, 1);
        artifactStats.glassCannnon = ArtifactStat(-20, 0, 30, 0, 0, 1, 1);
        artifactStats.manaGOD = ArtifactStat(0, 0, 0, 50, 50, 1, 1);
        artifactStats.ninja = ArtifactStat(0, -1, 0, 0, 0, 0.8f, 1.25f);
        artifactStats.bruteForce = ArtifactStat(20, 0, 15, 0, 0, 1, 0.9f);
        artifactStats.powerUp = ArtifactStat(0, 0, 10, 20, 0, 1, 1);
        artifactStats.sittingDuck = ArtifactStat(30, 3, 0, 0, 0, 1, 0.75f);
        artifactStats.tank = ArtifactStat(50, 2, 0, 0, 0, 1, 0.85f);
        glassCannon = Artifact("glasscannon", "Glass Cannon", Item.ArtifactCategory.GlassCannon, artifactStats);
        manaGod = Artifact("managod", "Mana God", Item.ArtifactCategory.ManaGOD, artifactStats);
        ninja = Artifact("ninja", "Ninja", Item.ArtifactCategory.Ninja, artifactStats);
        bruteForce = Artifact("bruteforce", "Brute Force", Item.ArtifactCategory.BruteForce, artifactStats);
        powerUp = Artifact("powerup", "Power Up", Item.ArtifactCategory.PowerUp, artifactStats);
        sittingDuck = Artifact("sittingduck", "Sitting Duck", Item.ArtifactCategory.SittingDuck, artifactStats);
        tank = Artifact("tank", "Tank", Item.ArtifactCategory.Tank, artifactStats);

        // The medkit is in neither pool; DungeonScene gives it to WorldItem on its own.
        medkit = NewItem("medkit", "Medkit", Item.ItemType.RegularItem);
        // The two pools share no item, and dagger, sword and medkit are in neither.
        shopPool = new[] { chainmail, plateArmor, bow, manaGod, tank, bruteForce };
        treasurePool = new[] { leatherArmor, spear, ninja, powerUp, glassCannon, sittingDuck };
    }

    private static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>Every ability of the pool strikes round the player; its description says how far and how hard.</summary>
    private AbilitySO Ability(string name, float cooldown, int manaCost, AbilitySO.AbilityType type, float radius, float damage, float knockback)
    {
        AbilitySO ability = ScriptableObject.CreateInstance<AreaDamageAbilitySO>().Set("radius", radius).Set("damage", damage).Set("knockback", knockback);
        ability.name = name;
        ability.cooldown = cooldown;
        ability.manaCost = manaCost;
        ability.abilityType = type;
        // Invariant formatting keeps 1.5 written with a dot whatever the machine's culture, giving
        // "within 1.5 cells of you for 6 damage" for Pulse.
        ability.description = System.FormattableString.Invariant($"Hits every enemy within {radius} cells of you for {damage} damage and knocks it back.");
        ability.sprite = blank;
        abilities.Add(ability);
        return ability;
    }

    /// <summary>
    /// An instance method because every stat gets this instance's swing clip.
    /// </summary>
    private WeaponStats.WeaponStat WeaponStat(float damage, float range, float speed, float delay, float attackPointPosition, float knockback, AbilitySO ability) =>
        new WeaponStats.WeaponStat
        {
            damage = damage,
            attackRange = range,
            attackSpeed = speed,
            attackDelay = delay,
            attackPointPosition = attackPointPosition,
            knockbackPower = knockback,
            abilitySO = ability,
            swingAudio = swing
        };

    private static ArtifactStats.ArtifactStat ArtifactStat(float maxHealth, float def, float damageBuff, float maxMana, float manaRegen, float cooldownReduction, float movementSpeed) =>
        new ArtifactStats.ArtifactStat
        {
            maxHealth = maxHealth,
            def = def,
            damageBuff = damageBuff,
            maxMana = maxMana,
            manaRegen = manaRegen,
            cooldownReduction = cooldownReduction,
            movementSpeed = movementSpeed
        };

    /// <summary>
    /// The id fills itemID, imageName and the name of the sprite added under Sprites/Items, so all
    /// three always match for items made here.
    /// </summary>
    private Item NewItem(string id, string name, Item.ItemType type)
    {
        Item item = ScriptableObject.CreateInstance<Item>();
        item.name = name;
        item.itemID = id;
        item.type = type;
        item.spriteSheet = "Items";
        item.imageName = id;
        Resources.Add("Sprites/Items", new Sprite { name = id });
        items.Add(item);
        return item;
    }

    private Item Weapon(string id, string name, Item.WeaponCategory category, WeaponStats stats)
    {
        Item item = NewItem(id, name, Item.ItemType.Weapon);
        item.weaponCategory = category;
        item.weaponStats = stats;
        return item;
    }

    /// <summary>Each armor has its own stats, rolled when it first enters a slot.</summary>
    private Item Armor(string id, string name)
    {
        Item item = NewItem(id, name, Item.ItemType.Armor);
        // A fresh ArmorStats per armor, unlike weapons and artifacts, which share one stats object
        // each.
        item.armorStats = ScriptableObject.CreateInstance<ArmorStats>();
        return item;
    }

    private Item Artifact(string id, string name, Item.ArtifactCategory category, ArtifactStats stats)
    {
        Item item = NewItem(id, name, Item.ItemType.Artifact);
        item.artifactCategory = category;
        item.artifactStats = stats;
        return item;
    }
}
