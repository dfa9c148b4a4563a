/*
 * Writes the whole run to one JSON text file under the persistent data path and rebuilds the run
 * from that file. SaveGame collects the level, scale, player position and stats, the item IDs per
 * slot and a copy of every room record into GameSaveData, then serializes it with JsonUtility.
 * LoadGame parses the file, resets the player's stats and restores position and XP. It then
 * rebuilds the room list and map and refills the inventory slots, and it sets health and mana
 * last. One SaveSerial instance persists across scenes and runs both methods from keypad keys and
 * from an automatic load at start.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

// Save game data structure
[System.Serializable]
public class GameSaveData
{
    public int currentLevel;
    /// <summary>
    /// Taken from RoomGenerator.GetScale at save time; SpawnInRoom multiplies each spawned enemy's
    /// health and damage by that getter's value.
    /// </summary>
    public float scale;
    /// <summary>
    /// Index of the RoomScript found under the player at save time; it stays 0 when no room
    /// collider lies at that point.
    /// </summary>
    public int playerRoomIndex;
    /// <summary>
    /// Stored as two floats and restored as a Vector2, so the player's z is not kept and becomes 0
    /// on load.
    /// </summary>
    public float PlayerPositionX;
    public float PlayerPositionY;
    public float PlayerHealth;
    public float PlayerMaxHealth;
    public int PlayerCurrency;
    public int PlayerLevel;
    public float PlayerExp;
    public float PlayerMana;
    public float PlayerMaxMana;
    /// <summary>
    /// One record per room, in RoomGenerator's list order; LoadGame rebuilds RoomData in that same
    /// order.
    /// </summary>
    public List<SaveableRoomData> rooms = new List<SaveableRoomData>();

    public InventorySaveData inventorySaveData = new InventorySaveData();
}

/// <summary>
/// A group's list holds entries only for filled slots, so it can be shorter than the slot array it
/// came from.
/// </summary>
[System.Serializable]
public class InventorySaveData
{
    public ItemSlotSaveData activeSlotItem; // Character slot
    public ItemSlotSaveData armorSlotItem; // Armor slot
    public ItemSlotSaveData artifactSlotItem; // Artifact slot
    public int selectedWeaponSlot; // Currently selected weapon slot index

    // List of inventory slot items
    public List<ItemSlotSaveData> inventorySlotItems = new List<ItemSlotSaveData>();
    public List<ItemSlotSaveData> weaponSlotItems = new List<ItemSlotSaveData>();
    public List<ItemSlotSaveData> shopSlotItems = new List<ItemSlotSaveData>();
}

[System.Serializable]
public class ItemSlotSaveData
{
    /// <summary>
    /// The key that ItemDatabase.GetItemByID resolves on load; an ID it returns nothing for is
    /// dropped without a message.
    /// </summary>
    public string itemID;
    /// <summary>
    /// Index into the group's slot array, so gaps survive a round trip: slots [A, empty, B] save as
    /// (A,0) and (B,2), and B goes back to slot 2. The three single slots store 0, which load
    /// ignores.
    /// </summary>
    public int slotIndex;
}

// Save room data structure (serializable copy of RoomData)
[System.Serializable]
public class SaveableRoomData
{
    /// <summary>
    /// Each field mirrors the RoomData field of the same name, except interiorIndex, which maps to
    /// roomInteriorIndex.
    /// </summary>
    public RoomType roomType;
    /// <summary>
    /// Copied from RoomData.connections and written back to it on load.
    /// </summary>
    public List<Room> connections = new List<Room>();
    public int index;
    public int spawnDist;
    public int lin;
    public int col;
    public bool shadow;
    public bool isCleared;
    public int interiorIndex;
}




/// <summary>
/// Every save and load looks up the player and XPManager by tag, and RoomGenerator,
/// InventoryManager and InventoryUI through Instance, at the moment it runs, so these objects must
/// exist in the current scene at that time.
/// </summary>
public class SaveSerial : MonoBehaviour
{
    public static SaveSerial Instance { get; private set; }
    private AudioManager audioManager;

    void Awake()
    {
        audioManager = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManager>();
        // A duplicate from a reloaded scene hands its scene's AudioManager on and destroys itself,
        // so the first instance keeps handling keys and autoload.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Instance.audioManager = audioManager;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The LoadGame result is ignored here, so a file that cannot be parsed leaves the scene as it
    /// is.
    /// </summary>
    void Start()
    {
        // Auto-load if save exists
        if (File.Exists(Application.persistentDataPath + "/gamesave.dat"))
        {
            LoadGame();
        }
    }

    /// <summary>
    /// Both keys can fire in the same frame; the save then runs first, and the load reads the file
    /// that was just written.
    /// </summary>
    void Update()
    {
        // Save with keypad divide
        if (Input.GetKeyDown(KeyCode.KeypadDivide))
        {
            SaveGame();
        }

        // Load with keypad multiply
        if (Input.GetKeyDown(KeyCode.KeypadMultiply))
        {
            LoadGame();
        }
    }

    /// <summary>
    /// The file is written only at the very end, so an exception earlier in this method leaves the
    /// previous save intact.
    /// </summary>
    public void SaveGame()
    {
        audioManager.PlaySFX(audioManager.loadSound);
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        XPManager xPManager = GameObject.FindGameObjectWithTag("XPManager").GetComponent<XPManager>();
        InventoryUI inventoryUI = InventoryUI.Instance;

        // CRITICAL: Ensure inventory is open so all UI slots are populated
        inventoryUI.OpenInventory();

        GameSaveData saveData = new GameSaveData
        {
            currentLevel = RoomGenerator.Instance.GetCurrentLevel(),
            scale = RoomGenerator.Instance.GetScale(),
            PlayerPositionX = player.transform.position.x,
            PlayerPositionY = player.transform.position.y,
            PlayerHealth = player.GetComponent<DefensiveStats>().GetHealth(),
            PlayerMaxHealth = player.GetComponent<DefensiveStats>().GetMaxHealth(),
            PlayerCurrency = xPManager.GetCoins(),
            PlayerLevel = xPManager.GetCurrentLevel(),
            PlayerExp = xPManager.GetCurrentXp(),
            PlayerMana = player.GetComponent<PlayerManaStats>().GetMana(),
            PlayerMaxMana = player.GetComponent<PlayerManaStats>().GetMaxMana()
        };



        // Save inventory data - safe even when inventory is empty
        if (InventoryManager.Instance != null)
        {
            // Replaces the default record; when InventoryManager.Instance is null, that default
            // stays and the file holds empty slot lists.
            saveData.inventorySaveData = new InventorySaveData();

            // Save active slot
            Item activeItem = InventoryManager.Instance.GetActiveSlotItem();

            // An empty slot leaves the field null. JsonUtility writes a null nested object as one
            // with default fields, so it can come back non-null with an empty ID, which is why
            // LoadGame also tests the ID.
            if (activeItem != null)
            {
                // Index 0 only fills the field; LoadGame places these items through GetActiveSlot,
                // GetArmourSlot and GetArtefactSlot.
                saveData.inventorySaveData.activeSlotItem = new ItemSlotSaveData
                {
                    itemID = activeItem.itemID,
                    slotIndex = 0
                };
                Debug.Log($"Saved item with ID: {activeItem.itemID} on the slot number {0}");
            }

            // Save armor slot if item exists
            Item armorItem = InventoryManager.Instance.GetArmourSlotItem();
            if (armorItem != null)
            {
                saveData.inventorySaveData.armorSlotItem = new ItemSlotSaveData
                {
                    itemID = armorItem.itemID,
                    slotIndex = 0
                };
                Debug.Log($"Saved item with ID: {armorItem.itemID} on the slot number {0}");
            }

            // Save artifact slot if item exists
            Item artifactItem = InventoryManager.Instance.GetArtefactSlotItem();
            if (artifactItem != null)
            {
                saveData.inventorySaveData.artifactSlotItem = new ItemSlotSaveData
                {
                    itemID = artifactItem.itemID,
                    slotIndex = 0
                };
                Debug.Log($"Saved item with ID: {artifactItem.itemID} on the slot number {0}");
            }

            // Save inventory slots (may be empty, that's fine)
            Item[] inventoryItems = InventoryManager.Instance.GetInventorySlotsItem();
            for (int i = 0; i < inventoryItems.Length; i++)
            {
                if (inventoryItems[i] != null)
                {
                    saveData.inventorySaveData.inventorySlotItems.Add(new ItemSlotSaveData
                    {
                        itemID = inventoryItems[i].itemID,
                        slotIndex = i
                    });
                    Debug.Log($"Saved item with ID: {inventoryItems[i].itemID} on the slot number {i}");
                }
            }

            // Save weapon slots
            Item[] weaponItems = InventoryManager.Instance.GetWeaponSlotsItem();
            for (int i = 0; i < weaponItems.Length; i++)
            {
                if (weaponItems[i] != null)
                {
                    saveData.inventorySaveData.weaponSlotItems.Add(new ItemSlotSaveData
                    {
                        itemID = weaponItems[i].itemID,
                        slotIndex = i
                    });
                    Debug.Log($"Saved item with ID: {weaponItems[i].itemID} on the slot number {i}");
                }
            }

            // Save shop slots if any
            Item[] shopItems = InventoryManager.Instance.GetShopSlotsItem();
            for (int i = 0; i < shopItems.Length; i++)
            {
                if (shopItems[i] != null)
                {
                    saveData.inventorySaveData.shopSlotItems.Add(new ItemSlotSaveData
                    {
                        itemID = shopItems[i].itemID,
                        slotIndex = i
                    });
                    Debug.Log($"Saved item with ID: {shopItems[i].itemID} on the slot number {i}");
                }
            }

        }

        // Close inventory after saving to restore original state
        inventoryUI.OpenInventory();


        // Get current room
        Collider2D[] colliders = Physics2D.OverlapPointAll(player.transform.position);
        // The first collider at the player's point that carries a RoomScript decides the room;
        // colliders without one are passed over.
        foreach (var collider in colliders)
        {
            RoomScript roomScript = collider.GetComponent<RoomScript>();
            if (roomScript != null)
            {
                saveData.playerRoomIndex = roomScript.GetRoomIndex();
                break;
            }
        }

        // Convert room data
        foreach (var room in RoomGenerator.Instance.getRoomData())
        {
            // The record gets its own connections list instead of referencing the live room's
            // list.
            SaveableRoomData saveableRoom = new SaveableRoomData
            {
                roomType = room.roomType,
                connections = new List<Room>(room.connections),
                index = room.index,
                spawnDist = room.spawnDist,
                lin = room.lin,
                col = room.col,
                shadow = room.shadow,
                isCleared = room.isCleared,
                interiorIndex = room.roomInteriorIndex
            };
            saveData.rooms.Add(saveableRoom);
        }

        // Save to file
        string path = Application.persistentDataPath + "/gamesave.dat";
        // WriteAllText replaces any earlier save in full; the content is JSON text despite the
        // .dat name.
        File.WriteAllText(path, JsonUtility.ToJson(saveData));

        Debug.Log("Game saved at: " + path);
    }

    /// <summary>
    /// Returns true only when the file exists and parses into a non-null record. In every other
    /// case nothing is changed and false is returned, with the same "No save file found" message
    /// even when the file exists but is unreadable.
    /// </summary>
    public bool LoadGame()
    {
        string path = Application.persistentDataPath + "/gamesave.dat";

        if (File.Exists(path))
        {
            string json = File.ReadAllText(path);
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            XPManager xPManager = GameObject.FindGameObjectWithTag("XPManager").GetComponent<XPManager>();
            GameSaveData saveData = null;
            try
            {
                // JsonUtility throws ArgumentException on malformed JSON; that case becomes null
                // and is handled like a missing file.
                saveData = JsonUtility.FromJson<GameSaveData>(json);
            }
            catch (System.ArgumentException)
            {
                saveData = null;
            }

            if (saveData != null)
            {
                // Clear existing rooms
                RoomGenerator.Instance.Clear();
                // Set before the room list and map are rebuilt, so anything RoomGenerator derives
                // from them during regeneration sees the saved values.
                RoomGenerator.Instance.SetLevelAndScale(saveData.currentLevel, saveData.scale);

                // The resets come before any restore, so the values set afterwards start from
                // reset stats and not from the current session's.
                player.GetComponent<PlayerManaStats>().ResetManaStat();
                player.GetComponent<DefensiveStats>().ResetHealthStats();
                xPManager.ResetLevelAndCoins();
                List<RoomData> loadedRooms = new List<RoomData>();

                // Restore player
                player.transform.position = new Vector2(saveData.PlayerPositionX, saveData.PlayerPositionY);
                xPManager.SetCoins(saveData.PlayerCurrency);
                xPManager.SetCurrentLevel(saveData.PlayerLevel);
                xPManager.SetCurrentXp(saveData.PlayerExp);




                // Restore rooms
                foreach (var saveableRoom in saveData.rooms)
                {
                    // Inverse of the save conversion; connections again goes into a fresh list.
                    RoomData room = new RoomData
                    {
                        roomType = saveableRoom.roomType,
                        connections = new List<Room>(saveableRoom.connections),
                        index = saveableRoom.index,
                        spawnDist = saveableRoom.spawnDist,
                        lin = saveableRoom.lin,
                        col = saveableRoom.col,
                        shadow = saveableRoom.shadow,
                        isCleared = saveableRoom.isCleared,
                        roomInteriorIndex = saveableRoom.interiorIndex
                    };
                    loadedRooms.Add(room);
                }

                RoomGenerator.Instance.setRoomData(loadedRooms);

                // Regenerate map with correct layout
                RegenerateMapFromSaveData(loadedRooms, saveData.playerRoomIndex);
                // Load inventory OUTSIDE the rooms loop
                if (saveData.inventorySaveData != null)
                {
                    // Runs after the map is rebuilt. Every slot is emptied first, so items from
                    // the current session don't remain beside the loaded ones.
                    InventoryManager inventoryManager = InventoryManager.Instance;

                    // Clear existing items first
                    inventoryManager.ClearAllSlots();

                    // Load active slot
                    if (saveData.inventorySaveData.activeSlotItem != null && !string.IsNullOrEmpty(saveData.inventorySaveData.activeSlotItem.itemID))
                    {
                        Item item = ItemDatabase.Instance.GetItemByID(saveData.inventorySaveData.activeSlotItem.itemID);

                        if (item != null)
                        {
                            inventoryManager.AddItemToSpecificSlot(item, inventoryManager.GetActiveSlot());
                        }
                    }

                    // Load armor slot
                    if (saveData.inventorySaveData.armorSlotItem != null && !string.IsNullOrEmpty(saveData.inventorySaveData.armorSlotItem.itemID))
                    {
                        Item item = ItemDatabase.Instance.GetItemByID(saveData.inventorySaveData.armorSlotItem.itemID);

                        if (item != null)
                        {
                            inventoryManager.AddItemToSpecificSlot(item, inventoryManager.GetArmourSlot());
                            // Only the armor and artifact slots get a stats call after placement;
                            // items in the active, inventory, weapon and shop slots are placed
                            // without one.
                            inventoryManager.SetArmorStats(item, 1);
                        }


                    }

                    // Load artifact slot
                    if (saveData.inventorySaveData.artifactSlotItem != null && !string.IsNullOrEmpty(saveData.inventorySaveData.artifactSlotItem.itemID))
                    {
                        Item item = ItemDatabase.Instance.GetItemByID(saveData.inventorySaveData.artifactSlotItem.itemID);

                        if (item != null)
                        {
                            inventoryManager.AddItemToSpecificSlot(item, inventoryManager.GetArtefactSlot());
                            inventoryManager.SetArtifactStats(item, 1);
                        }
                    }

                    // Load inventory slots (only if there are any)
                    foreach (ItemSlotSaveData slotData in saveData.inventorySaveData.inventorySlotItems)
                    {
                        Item item = ItemDatabase.Instance.GetItemByID(slotData.itemID);
                        if (item != null)
                        {
                            // When GetInventorySlot returns null for a saved index, the item is
                            // dropped; weapon and shop slots below behave the same way.
                            InventorySlot slot = inventoryManager.GetInventorySlot(slotData.slotIndex);
                            if (slot != null)
                            {
                                inventoryManager.AddItemToSpecificSlot(item, slot);
                            }
                        }
                    }

                    // Load weapon slots (only if there are any)
                    foreach (ItemSlotSaveData slotData in saveData.inventorySaveData.weaponSlotItems)
                    {
                        Item item = ItemDatabase.Instance.GetItemByID(slotData.itemID);
                        if (item != null)
                        {
                            InventorySlot slot = inventoryManager.GetWeaponSlot(slotData.slotIndex);
                            if (slot != null)
                            {
                                inventoryManager.AddItemToSpecificSlot(item, slot);
                            }
                        }
                    }

                    // Load shop slot (only if there are any)
                    foreach (ItemSlotSaveData slotData in saveData.inventorySaveData.shopSlotItems)
                    {
                        Item item = ItemDatabase.Instance.GetItemByID(slotData.itemID);
                        if (item != null)
                        {
                            InventorySlot slot = inventoryManager.GetShopSlot(slotData.slotIndex);
                            if (slot != null)
                            {
                                inventoryManager.AddItemToSpecificSlot(item, slot);
                            }
                        }
                    }


                }

                // The saved maxima already hold the worn items' share, so they are set after those
                // items' stats are applied again. Max values are set before current values, which
                // lets the current value fit within its restored maximum.
                player.GetComponent<DefensiveStats>().SetMaxHeathSave(saveData.PlayerMaxHealth);
                player.GetComponent<DefensiveStats>().SetHealthSave(saveData.PlayerHealth);
                player.GetComponent<PlayerManaStats>().SetMaxManaSave(saveData.PlayerMaxMana);
                player.GetComponent<PlayerManaStats>().SetManaSave(saveData.PlayerMana);

                Debug.Log("Game loaded successfully!");
                return true;
            }
        }

        Debug.Log("No save file found at: " + path);
        return false;
    }

    /// <summary>
    /// ListenToRooms subscribes only to RoomScript components present under its room parent when it
    /// runs, so it is called after every room has been regenerated.
    /// </summary>
    private void RegenerateMapFromSaveData(List<RoomData> roomData, int playerRoomIndex)
    {
        foreach (var room in roomData)
        {
            RoomGenerator.Instance.RegenerateRoomFromSave(room);
        }
        SpawnInRoom.Instance.ListenToRooms();
    }
    // Delete saved game
    public void ResetGame()
    {
        if (File.Exists(Application.persistentDataPath + "/gamesave.dat"))
        {
            File.Delete(Application.persistentDataPath + "/gamesave.dat");
        }
    }
}
