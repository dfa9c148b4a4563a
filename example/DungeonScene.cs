/*
 * Builds the dungeon scene's whole object graph in code: the player with its stats and weapon, the
 * audio manager, the canvas with HUD, inventory, shop, tooltip, level-up, start, pause and
 * game-over panels, the managers that wire them together, and the prefabs and generators of the
 * dungeon itself. Host calls Build for every scene other than the main menu, and the Host helpers
 * Panel, Slot and Button register what they make by name so typed commands can reach it. Creation
 * order matters: the player comes first and the save manager last, and the minimap panel must
 * exist before BuildDungeon gets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// The objects that DungeonScene holds, with the values its scene file would give them, and the
/// prefabs that the game instantiates.
/// </summary>
public static class DungeonScene
{
    /// <summary>
    /// Layer 6 holds every solid tilemap and is the mask SpawnInRoom gets; layer 7 holds every
    /// fighter and is the mask given to the weapon and to AbilityUse.
    /// </summary>
    public const int RoomTilesLayer = 6;
    public const int EnemyLayer = 7;

    public static void Build(Host host)
    {
        Assets assets = host.assets;
        // 1 << 7 is 128, a mask with only the enemy layer's bit set, so the weapon and abilities
        // can hit nothing but fighters.
        LayerMask enemyLayers = 1 << EnemyLayer;

        // The player is made first, so that its stats start before a save is loaded over them.
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Animator>();
        // AttackPoint hangs under WeaponHolder, so turning the holder moves the point around the
        // player; Host reads the point's offset from the player as the facing direction.
        GameObject weaponHolder = Host.Child("WeaponHolder", player);
        GameObject attackPoint = Host.Child("AttackPoint", weaponHolder);
        // The attack point keeps a renderer but is never drawn.
        attackPoint.AddComponent<SpriteRenderer>().enabled = false;
        player.AddComponent<AnimationRotaionScript>().Set("rotationPoint", weaponHolder.transform);
        // Speeds are in units per second and durations in seconds; a dodge at 15 for 0.2 s covers
        // about 3 units.
        player.AddComponent<MovementScript>().Set("speed", 5).Set("dodgeSpeed", 15).Set("dodgeDuration", 0.2f)
            .Set("knockbackSpeed", 8).Set("knockbackDuration", 0.1f).Set("invincibleDuration", 0.5f);
        // Health starts full at 100 of 100.
        player.AddComponent<DefensiveStats>().Set("health", 100).Set("maxHealth", 100);
        player.AddComponent<OffensiveStats>();
        player.AddComponent<PlayerManaStats>().Set("maxMana", 100).Set("mana", 100).Set("manaRegen", 50);
        // Kept so XPManager can be handed the same AbilityUse.
        AbilityUse abilityUse = player.AddComponent<AbilityUse>().Set("enemyLayers", enemyLayers);
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        // These base values sit on the holder, not the player; Host finds this Weapon with
        // GetComponentInChildren and prints its attackDamage and attackRange.
        weaponHolder.AddComponent<Weapon>().Set("attackPoint", attackPoint.transform).Set("enemyLayers", enemyLayers)
            .Set("attackRange", 0.5f).Set("attackDamage", 1).Set("attackDelay", 0.3f).Set("knockback", 3);

        // Host finds this object by the Audio tag and reads its musicSource and sfxSource fields
        // by name.
        GameObject audio = new GameObject("AudioManager") { tag = "Audio" };
        AudioManager audioManager = audio.AddComponent<AudioManager>()
            .Set("musicSource", Host.Child("Music", audio).AddComponent<AudioSource>())
            .Set("sfxSource", Host.Child("SFX", audio).AddComponent<AudioSource>());
        // The swing clip is not set here; it travels inside each weapon stat instead.
        audioManager.background = assets.background;
        audioManager.enemyAttack = assets.enemyAttack;
        audioManager.bossDed = assets.bossDead;
        audioManager.loadSound = assets.load;
        audioManager.playerLevelUpSound = assets.levelUp;

        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        InventoryUI inventoryUI = canvas.AddComponent<InventoryUI>();
        // Host's Drag and Hover build their pointer events from EventSystem.current.
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject hud = host.Panel("HUD", canvas, true);
        Image healthBar = Host.Child("HealthBar", hud).AddComponent<Image>();
        healthBar.gameObject.AddComponent<HealthFillUI>().Set("image", healthBar).Set("player", player);
        Image manaBar = Host.Child("ManaBar", hud).AddComponent<Image>();
        manaBar.gameObject.AddComponent<ManaFillUI>().Set("image", manaBar).Set("player", player);
        Image xpBar = Host.Child("XPBar", hud).AddComponent<Image>();
        // Unlike the health and mana bars, the XP bar is given no player.
        xpBar.gameObject.AddComponent<XPFillUI>().Set("image", xpBar);
        TextMeshProUGUI coins = Host.Child("Coins", hud).AddComponent<TextMeshProUGUI>();
        GameObject activeIcon = Host.Child("ActiveSlot", hud);
        GameObject filled = Host.Child("Filled", hud);
        GameObject cooldownFilled = Host.Child("CooldownFilled", hud);
        GameObject playerStats = Host.Child("PlayerStats", hud);
        // Seven copies of the blank sprite, shared by every stat object.
        Sprite[] statSymbols = Enumerable.Repeat(assets.blank, 7).ToArray();
        // One child per Stat value, named by the value, which is the name Host prints before each
        // stat's text.
        foreach (GetStats.Stat stat in Enum.GetValues<GetStats.Stat>())
        {
            GameObject statObject = Host.Child(stat.ToString(), playerStats);
            statObject.AddComponent<GetStats>().Set("player", player).Set("symbol", statObject.AddComponent<Image>())
                .Set("symbolValue", statObject.AddComponent<TextMeshProUGUI>()).Set("stat", stat).Set("statSymbols", statSymbols);
        }
        // Created inside the HUD and handed to BuildDungeon as the parent of minimap rooms.
        GameObject minimap = host.Panel("Minimap", hud, true);

        GameObject inventory = host.Panel("Inventory", canvas, true);
        // Slot names are what typed commands use, e.g. "drag inventory0 weapon1"; Host also looks
        // up shop0 by name.
        InventorySlot[] inventorySlots = Enumerable.Range(0, 8).Select(i => host.Slot("inventory" + i, inventory, Item.ItemType.RegularItem)).ToArray();
        InventorySlot[] weaponSlots = Enumerable.Range(0, 2).Select(i => host.Slot("weapon" + i, inventory, Item.ItemType.Weapon)).ToArray();
        InventorySlot activeSlot = host.Slot("active", inventory, Item.ItemType.Active);
        InventorySlot armourSlot = host.Slot("armour", inventory, Item.ItemType.Armor);
        InventorySlot artefactSlot = host.Slot("artefact", inventory, Item.ItemType.Artifact);
        // The trash slot is registered with Host as a drag target but handed to no manager.
        host.Slot("trash", inventory, Item.ItemType.Trash);
        // The shop starts hidden inside the inventory, so its slots refuse drags until it is
        // shown.
        GameObject shop = host.Panel("Shop", inventory, false);
        InventorySlot[] shopSlots = Enumerable.Range(0, 3).Select(i => host.Slot("shop" + i, shop, Item.ItemType.Shop)).ToArray();
        GameObject prices = Host.Child("Prices", inventory);
        TextMeshProUGUI[] priceTexts = Enumerable.Range(0, 3).Select(i => Host.Child("price" + i, prices).AddComponent<TextMeshProUGUI>()).ToArray();
        GameObject tooltip = host.Panel("Tooltip", inventory, false);
        // "activeSlot" here is the HUD's ActiveSlot object, not the inventory slot named active,
        // which goes to InventoryManager.
        inventoryUI.Set("inventory", inventory).Set("shopSlots", shop).Set("prices", prices).Set("activeSlot", activeIcon)
            .Set("filled", filled).Set("cooldownFilled", cooldownFilled).Set("playerStats", playerStats);

        // A template item turned into a prefab; InventoryManager receives its InventoryItem
        // component to copy.
        GameObject inventoryItem = new GameObject("InventoryItem");
        inventoryItem.AddComponent<InventoryItem>().Set("image", inventoryItem.AddComponent<Image>());
        Engine.MakePrefab(inventoryItem);
        // The tooltip's text component sits on the tooltip panel itself; Host reads both through
        // the tooltip and tooltipText fields.
        new GameObject("InventoryManager").AddComponent<InventoryManager>()
            .Set("inventorySlots", inventorySlots).Set("weaponSlots", weaponSlots).Set("shopSlots", shopSlots)
            .Set("activeSlot", activeSlot).Set("armourSlot", armourSlot).Set("artefactSlot", artefactSlot)
            .Set("inventoryItemPrefab", inventoryItem.GetComponent<InventoryItem>()).Set("tooltip", tooltip)
            .Set("tooltipText", tooltip.AddComponent<TextMeshProUGUI>()).Set("priceTexts", priceTexts).Set("player", player);

        GameObject levelUp = host.Panel("LevelUp", canvas, false);
        // Three thresholds, 40, 100 and 180. The ability list is a new List, so changes XPManager
        // makes to it leave Assets.abilities as it was.
        XPManager xpManager = new GameObject("XPManager") { tag = "XPManager" }.AddComponent<XPManager>()
            .Set("experienceThreshold", new[] { 40f, 100f, 180f }).Set("abilityList", new List<AbilitySO>(assets.abilities))
            .Set("ability", abilityUse).Set("LevelUpUI", levelUp).Set("abilitySprite", Host.Child("AbilitySprite", levelUp).AddComponent<Image>())
            .Set("InventoryUI", hud).Set("InventoryMenu", inventory).Set("coinsCount", coins)
            .Set("abilityName", Host.Child("AbilityName", levelUp).AddComponent<TextMeshProUGUI>())
            .Set("description", Host.Child("Description", levelUp).AddComponent<TextMeshProUGUI>());
        // The click argument is ignored by both buttons.
        host.Button("Take", levelUp, argument => xpManager.ChangeAbility());
        host.Button("Ignore", levelUp, argument => xpManager.Ignore());

        GameObject begin = host.Panel("BeginGame", canvas, true);
        BeginGame beginGame = begin.AddComponent<BeginGame>().Set("starterWeapons", new[] { assets.dagger, assets.sword, assets.spear });
        for (int i = 0; i < 3; i++)
        {
            // A C# for loop shares one i across iterations, so each lambda captures its own copy;
            // without it every button would call SetId(3). "click Weapon 2" calls SetId(1).
            int id = i;
            host.Button("Weapon " + (id + 1), begin, argument => beginGame.SetId(id));
        }
        host.Button("Start", begin, argument => beginGame.AssignWeapon());

        GameObject pauseMenu = host.Panel("PauseMenu", canvas, false);
        GameObject settingsMenu = host.Panel("Settings", canvas, false);
        GameObject gameOver = host.Panel("GameOver", canvas, false);
        GameStateManager gameStateManager = new GameObject("GameStateManager").AddComponent<GameStateManager>()
            .Set("gameOverUI", gameOver).Set("LevelUpUI", levelUp).Set("inventoryUI", hud).Set("pauseMenu", pauseMenu)
            .Set("settingsMenu", settingsMenu).Set("player", player);
        // The pause menu's MainMenu component serves the MainMenu button.
        MainMenu mainMenu = pauseMenu.AddComponent<MainMenu>();
        host.Button("Resume", pauseMenu, argument => gameStateManager.TogglePauseMenu());
        host.Button("MainMenu", pauseMenu, argument => mainMenu.ReturnToMenu());
        GameOverMenu gameOverMenu = gameOver.AddComponent<GameOverMenu>();
        host.Button("Menu", gameOver, argument => gameOverMenu.ReturnToMenu());

        // Made with Child, not Panel, so it never appears in the panels list; Host finds it by
        // name and reports its Start trigger instead.
        GameObject transition = Host.Child("Transition", canvas);
        transition.AddComponent<TransitionTrigger>().transition = transition.AddComponent<Animator>();

        // Runs after the HUD exists because the generator needs the minimap panel.
        BuildDungeon(assets, player, minimap);

        new GameObject("ItemDatabase").AddComponent<ItemDatabase>().Set("items", new List<Item>(assets.items));
        // Created last of all the scene's objects.
        new GameObject("SaveManager").AddComponent<SaveSerial>();
    }

    private static void BuildDungeon(Assets assets, GameObject player, GameObject minimap)
    {
        GameObject grid = new GameObject("Grid");
        // Both tilemaps are solid and on layer 6; Walls holds the tiles that shut doors.
        Tilemap roomTiles = SolidTilemap(Host.Child("RoomTiles", grid));
        Tilemap walls = SolidTilemap(Host.Child("Walls", grid));
        GameObject rooms = new GameObject("Rooms");
        GameObject spawns = new GameObject("Spawns");

        // Arguments are health, damage from 3 to 6, def 0, cooldown 1, range 1, acceleration 2, 20
        // xp, 5 coins and a 0.8 square collider.
        GameObject enemy = Fighter<EnemyScript>("Enemy", 10, 3, 6, 0, 1, 1, 2, 20, 5, 0.8f);
        GameObject boss = Fighter<BossScript>("Boss", 60, 8, 13, 1, 1.2f, 1.5f, 1.5f, 100, 50, 1.5f);
        // A medkit pickup heals 30.
        GameObject worldItem = Prefab("WorldItem", 0.8f);
        worldItem.AddComponent<WorldItem>().Set("medkit", assets.medkit).Set("shopPool", assets.shopPool)
            .Set("treasurePool", assets.treasurePool).Set("medkitHeal", 30);
        GameObject portal = Prefab("Portal", 1);
        portal.AddComponent<Portal>();
        GameObject shopKeeper = Prefab("ShopKeeper", 3);
        shopKeeper.AddComponent<ShopKeeper>();
        GameObject room = Prefab("Room", 1);
        room.AddComponent<RoomScript>();
        // Made without Prefab, so it has a UI image and no collider.
        GameObject minimapRoom = new GameObject("MinimapRoom");
        minimapRoom.AddComponent<Image>();
        minimapRoom.AddComponent<MinimapRoom>();
        // Obstacle cells all lie inside the 16 by 10 room area, the largest being (11, 6) and (10,
        // 7).
        GameObject[] interiors =
        {
            Interior("Pillars", new Vector3Int(4, 3), new Vector3Int(11, 3), new Vector3Int(4, 6), new Vector3Int(11, 6)),
            Interior("Ledges", new Vector3Int(5, 2), new Vector3Int(6, 2), new Vector3Int(9, 7), new Vector3Int(10, 7))
        };
        // Every template is finished before it becomes a prefab, interiors included.
        foreach (GameObject prefab in new[] { enemy, boss, worldItem, portal, shopKeeper, room, minimapRoom }.Concat(interiors))
        {
            Engine.MakePrefab(prefab);
        }

        // With constLin 20 and constCol 14 and rooms 16 by 10, Host reads a room at (lin, col) as
        // starting at cell (lin*20, col*14), leaving four cells between neighbours in each
        // direction; e.g. lin 1, col 2 covers x 20 to 35, y 28 to 37.
        new GameObject("RoomGenerator").AddComponent<RoomGenerator>()
            .Set("roomTilemap", roomTiles).Set("wallsTilemap", walls).Set("wallTile", assets.wallTile).Set("roomParent", rooms)
            .Set("roomPrefab", room.GetComponent<RoomScript>()).Set("minimapRoomPrefab", minimapRoom.GetComponent<MinimapRoom>())
            .Set("minimapParent", minimap.transform).Set("interiorPrefabs", interiors).Set("player", player).Set("roomCount", 8)
            .Set("roomArea", new BoundsInt(new Vector3Int(0, 0, 0), new Vector3Int(16, 10, 1)))
            .Set("constLin", 20).Set("constCol", 14).Set("scaleStep", 0.5f);
        new GameObject("SpawnInRoom").AddComponent<SpawnInRoom>()
            .Set("roomParent", rooms).Set("wallsMap", walls).Set("RoomTiles", roomTiles).Set("roomTiles", (LayerMask)(1 << RoomTilesLayer))
            .Set("enemy", enemy).Set("boss", boss).Set("spawns", spawns).Set("worldItem", worldItem.GetComponent<WorldItem>())
            .Set("portal", portal).Set("shopKeeper", shopKeeper);
    }

    /// <summary>A tilemap whose tiles are solid on the room-tiles layer.</summary>
    private static Tilemap SolidTilemap(GameObject gameObject)
    {
        gameObject.layer = RoomTilesLayer;
        Tilemap tilemap = gameObject.AddComponent<Tilemap>();
        // The collider makes the tilemap's tiles solid.
        gameObject.AddComponent<TilemapCollider2D>();
        return tilemap;
    }

    private static GameObject Interior(string name, params Vector3Int[] obstacles)
    {
        GameObject interior = new GameObject(name);
        Tilemap tilemap = SolidTilemap(interior);
        // One new tile serves every obstacle of this interior; cells count from the interior's own
        // origin.
        Tile obstacle = ScriptableObject.CreateInstance<Tile>();
        foreach (Vector3Int cell in obstacles)
        {
            tilemap.SetTile(cell, obstacle);
        }
        return interior;
    }

    /// <summary>A thing the player touches: a sprite and a square trigger.</summary>
    private static GameObject Prefab(string name, float size)
    {
        GameObject prefab = new GameObject(name);
        prefab.AddComponent<SpriteRenderer>();
        BoxCollider2D trigger = prefab.AddComponent<BoxCollider2D>();
        trigger.size = new Vector2(size, size);
        // A trigger reports contact but does not block movement.
        trigger.isTrigger = true;
        return prefab;
    }

    /// <summary>
    /// T must derive from EnemyScript, so bosses also count as enemies wherever Host looks for
    /// EnemyScript.
    /// </summary>
    private static GameObject Fighter<T>(string name, float health, float damageLower, float damageUpper, float def, float cooldown,
        float range, float acceleration, float xp, int coins, float size) where T : EnemyScript, new()
    {
        // Layer 7 puts every fighter under the player's enemy mask.
        GameObject fighter = new GameObject(name) { layer = EnemyLayer };
        fighter.AddComponent<SpriteRenderer>();
        fighter.AddComponent<Animator>();
        fighter.AddComponent<AnimationRotaionScript>();
        // Health, def and xp are given both to DefensiveStats and to T, so changing one means
        // changing both calls.
        fighter.AddComponent<DefensiveStats>().Set("health", health).Set("maxHealth", health).Set("def", def)
            .Set("xpOnDeath", xp).Set("coinOnDeath", coins);
        fighter.AddComponent<OffensiveStats>();
        fighter.AddComponent<T>().Set("healthEnemy", health).Set("damageEnemyLower", damageLower).Set("damageEnemyUpper", damageUpper)
            .Set("defensiveEnemy", def).Set("attackCooldownEnemy", cooldown).Set("attackRangeEnemy", range)
            .Set("accelerationEnemy", acceleration).Set("xpOnDeath", xp);
        fighter.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return fighter;
    }
}
