/*
 * Fills a room with content when the player enters it and opens it again once its enemies are
 * dead. Each RoomScript raises OnRoomChanged; the handler shows or hides the room on the minimap
 * and, for a room not yet cleared, spawns enemies, a boss, a shopkeeper with items, or treasure,
 * depending on the room type. Regular and boss rooms are walled in and count deaths down to zero.
 * At zero the room is marked cleared, the walls are removed, and a medkit or a portal appears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;


public class SpawnInRoom : MonoBehaviour
{
    /// <summary>
    /// Set in every Awake with no duplicate check, so the last instance to wake is the one
    /// SaveSerial reaches.
    /// </summary>
    public static SpawnInRoom Instance { get; private set; }

    private List<RoomData> rooms;

    /// <summary>
    /// Re-rolled every frame in Update: randomEnemyNumber is 5 to 9, randomItem 1 to 99 and
    /// randomPrice 100 to 139, because integer Random.Range excludes its upper bound.
    /// </summary>
    private int randomLin;
    private int randomCol;
    private int randomEnemyNumber;
    private int randomItem;
    private int randomPrice;

    /// <summary>
    /// One counter shared by all rooms. It is set when a room is filled and decremented on each
    /// death, and the room clears when it reaches exactly 0.
    /// </summary>
    private int enemyNumber;

    /// <summary>
    /// Grid stride in cells, so room (lin, col) starts at cell (lin*constLin, col*constCol).
    /// </summary>
    private int constLin;
    private int constCol;

    /// <summary>
    /// Index from the latest event, entering or leaving; ClearRoom uses it when the counter reaches
    /// 0.
    /// </summary>
    private int currentRoom;

    private BoundsInt roomArea;


    [SerializeField] private GameObject roomParent;
    [SerializeField] private Tilemap wallsMap;
    [SerializeField] private Tilemap RoomTiles;
    [SerializeField] private LayerMask roomTiles;
    [SerializeField] private GameObject enemy;
    [SerializeField] private GameObject boss;
    [SerializeField] private GameObject spawns;
    [SerializeField] private WorldItem worldItem;
    [SerializeField] private GameObject portal;
    [SerializeField] private GameObject shopKeeper;

    private AudioManager audioManager;


    private void Awake()
    {
        audioManager = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManager>();
        Instance = this;
    }

    private void Start()
    {
        roomArea = RoomGenerator.Instance.GetRoomArea();
        constLin = RoomGenerator.Instance.GetConstLin();
        constCol = RoomGenerator.Instance.GetConstCol();
    }


    /// <summary>
    /// Each call adds another handler to every RoomScript it finds, so a script found by two calls
    /// raises the handler twice per change.
    /// </summary>
    public void ListenToRooms()
    {
        rooms = RoomGenerator.Instance.rooms; // the list of rooms
        foreach (RoomScript roomScript in roomParent.GetComponentsInChildren<RoomScript>())
        {
            roomScript.OnRoomChanged += roomScript_OnRoomChanged;
        }
    }

    /// <summary>
    /// Shop and treasure rooms are marked cleared as soon as they are filled, so they fill only
    /// once. Regular and boss rooms stay uncleared until their last enemy dies.
    /// </summary>
    private void roomScript_OnRoomChanged(object sender, RoomScript.OnRoomChangedEventArgs e)
    {
        currentRoom = e.index;
        if (!e.isInBox) // outside
        {
            if (rooms.Count > 0)
            {
                rooms[e.index].minimapRoom.Hide();
            }
        }
        else if (e.isInBox) // inside
        {
            rooms[e.index].minimapRoom.Show();
            if (!rooms[e.index].isCleared) // un cleared room = spawn enemies
            {
                switch (rooms[e.index].roomType)
                {
                    case RoomType.Regular:
                        SpawnRegularRoom(e.index);
                        break;
                    case RoomType.Boss:
                        SpawnBossRoom(e.index);
                        break;
                    case RoomType.Shop:
                        SpawnShopRoom(e.index);
                        rooms[e.index].isCleared = true;
                        break;
                    case RoomType.Treasure:
                        SpawnTreasureRoom(e.index);
                        rooms[e.index].isCleared = true;
                        break;
                    default: break;
                }

            }
        }
    }


    /// <summary>
    /// Each enemy gets a random cell in the room. With lin 2, constLin 20 and randomLin 7, the cell
    /// x is 47, and +0.5 moves the point to the cell's centre. A 0.4 circle on the roomTiles layer
    /// rejects occupied cells, and the roll repeats with no limit until a free cell is found.
    /// Health and damage are multiplied by the scale, so 100 health at scale 1.5 becomes 150.
    /// </summary>
    private void SpawnRegularRoom(int index)
    {

        enemyNumber = randomEnemyNumber;
        float scale = RoomGenerator.Instance.GetScale();
        for (int i = 0; i < enemyNumber; i++)
        {
            randomLin = UnityEngine.Random.Range(0, roomArea.size.x);
            randomCol = UnityEngine.Random.Range(0, roomArea.size.y);

            Vector3Int randomRoomPosition = new Vector3Int((rooms[index].lin * constLin) + randomLin, (rooms[index].col * constCol) + randomCol);
            Vector3 pos = RoomTiles.CellToWorld(randomRoomPosition) + new Vector3(0.5f, 0.5f, 0);

            Collider2D col = Physics2D.OverlapCircle(pos, 0.4f, roomTiles);
            while (col != null)
            {
                randomLin = Random.Range(0, roomArea.size.x);
                randomCol = Random.Range(0, roomArea.size.y);

                randomRoomPosition = new Vector3Int((rooms[index].lin * constLin) + randomLin, (rooms[index].col * constCol) + randomCol);
                pos = RoomTiles.CellToWorld(randomRoomPosition) + new Vector3(0.5f, 0.5f, 0);
                col = Physics2D.OverlapCircle(pos, 0.4f, roomTiles);
            }

            GameObject enemyInstance = Instantiate(enemy, pos, Quaternion.identity);
            EnemyScript es = enemyInstance.GetComponent<EnemyScript>();
            es.SetHealth(es.GetHealth() * scale);

            es.SetDamage(es.GetDamageLower() * scale, es.GetDamageUpper() * scale);

            // With worldPositionStays false, pos becomes the local position under spawns, so it
            // matches the world point only while spawns has an identity transform.
            enemyInstance.transform.SetParent(spawns.transform, false);
            enemyInstance.GetComponent<DefensiveStats>().OnDeathStatus += enemyDefensiveStats_OnDeathStatus;

        }
        RoomGenerator.Instance.SpawnWalls(rooms[index]);

    }

    private void SpawnShopRoom(int index)
    {
        Vector3 roomCentre = new Vector3((rooms[index].lin * constLin) + roomArea.size.x / 2f, (rooms[index].col * constCol) + roomArea.size.y / 2f);
        GameObject shopKeeperInstance = Instantiate(shopKeeper, roomCentre, Quaternion.identity);
        shopKeeperInstance.transform.SetParent(spawns.transform, false);

        // A temporary WorldItem draws each of the three items from its shop pool and is destroyed
        // right away. The first draw uses the previous frame's randomItem, and each later draw
        // uses the value re-rolled after the one before. All three items get the same randomPrice.
        for (int i = 0; i <= 2; i++)
        {
            WorldItem worldItemInstance = Instantiate(worldItem);
            Item item = worldItemInstance.PickItemShopPool(randomItem);
            randomItem = UnityEngine.Random.Range(1, 100);
            Destroy(worldItemInstance.gameObject);
            shopKeeperInstance.GetComponent<ShopKeeper>().SetItem(i, randomPrice, item);
        }
    }

    private void SpawnTreasureRoom(int index)
    {
        // Integer half of the rolled count, so 5 to 9 gives 2 to 4 items, and 7 gives 3. Treasure
        // items don't touch enemyNumber.
        int randomTreasureNumber = randomEnemyNumber / 2;

        for (int i = 0; i < randomTreasureNumber; i++)
        {
            randomLin = UnityEngine.Random.Range(0, roomArea.size.x);
            randomCol = UnityEngine.Random.Range(0, roomArea.size.y);

            Vector3Int randomRoomPosition = new Vector3Int((rooms[index].lin * constLin) + randomLin, (rooms[index].col * constCol) + randomCol);
            Vector3 pos = RoomTiles.CellToWorld(randomRoomPosition) + new Vector3(0.5f, 0.5f, 0);

            Collider2D col = Physics2D.OverlapCircle(pos, 0.4f, roomTiles);
            while (col != null)
            {
                randomLin = Random.Range(0, roomArea.size.x);
                randomCol = Random.Range(0, roomArea.size.y);

                randomRoomPosition = new Vector3Int((rooms[index].lin * constLin) + randomLin, (rooms[index].col * constCol) + randomCol);
                pos = RoomTiles.CellToWorld(randomRoomPosition) + new Vector3(0.5f, 0.5f, 0);
                col = Physics2D.OverlapCircle(pos, 0.4f, roomTiles);
            }

            WorldItem worldItemInstance = Instantiate(worldItem, pos, Quaternion.identity);
            Item item = worldItemInstance.PickItemTreasurePool(randomItem);
            randomItem = UnityEngine.Random.Range(1, 100);
            
            worldItemInstance.SetItem(item);
            
            worldItemInstance.transform.SetParent(spawns.transform, false);
        }
    }

    /// <summary>
    /// enemyNumber is set to 1, so the single boss's death clears the room; its stats are scaled
    /// like regular enemies.
    /// </summary>
    private void SpawnBossRoom(int index)
    {
        float scale = RoomGenerator.Instance.GetScale();
        enemyNumber = 1;


        Vector3 roomCentre = new Vector3((rooms[index].lin * constLin) + roomArea.size.x / 2f, (rooms[index].col * constCol) + roomArea.size.y / 2f);

        GameObject bossInstance = Instantiate(boss, roomCentre, Quaternion.identity);
        BossScript es = bossInstance.GetComponent<BossScript>();

        es.SetHealth(es.GetHealth() * scale);

        es.SetDamage(es.GetDamageLower() * scale, es.GetDamageUpper() * scale);

        bossInstance.transform.SetParent(spawns.transform, false);

        bossInstance.GetComponent<DefensiveStats>().OnDeathStatus += enemyDefensiveStats_OnDeathStatus;
        RoomGenerator.Instance.SpawnWalls(rooms[index]);
    }

    private void enemyDefensiveStats_OnDeathStatus(object sender, DefensiveStats.OnDeathStatusEventArgs e)
    {
        enemyNumber--;
        XPManager.Instance.AddXp(e.xp);
        XPManager.Instance.AddCoins(e.coins);
        if (enemyNumber == 0)
        {
            ClearRoom(currentRoom);
        }
    }

    private void ClearRoom(int index)
    {

        rooms[index].isCleared = true;
        // Empties the whole walls tilemap, not only this room's part.
        wallsMap.ClearAllTiles();

        Vector3 roomCentre;

        if (rooms[index].roomType == RoomType.Boss)
        {
            audioManager.PlaySFX(audioManager.bossDed);
            audioManager.BackgroundMusic();
            Debug.Log("BOSS DED");
            roomCentre = new Vector3((rooms[index].lin * constLin) + roomArea.size.x / 2f, (rooms[index].col * constCol) + roomArea.size.y / 2f);
            GameObject portalInstance = Instantiate(portal, roomCentre, Quaternion.identity);
            portalInstance.transform.SetParent(spawns.transform, false);
        }
        else
        {
            randomLin = UnityEngine.Random.Range(0, roomArea.size.x);
            randomCol = UnityEngine.Random.Range(0, roomArea.size.y);

            Vector3Int randomPos = new Vector3Int((rooms[index].lin * constLin) + randomLin, (rooms[index].col * constCol) + randomCol);
            Vector3 pos = RoomTiles.CellToWorld(randomPos) + new Vector3(0.5f, 0.5f, 0);

            Collider2D col = Physics2D.OverlapCircle(pos, 0.4f, roomTiles);
            while (col != null)
            {
                randomLin = Random.Range(0, roomArea.size.x);
                randomCol = Random.Range(0, roomArea.size.y);

                randomPos = new Vector3Int((rooms[index].lin * constLin) + randomLin, (rooms[index].col * constCol) + randomCol);
                pos = RoomTiles.CellToWorld(randomPos) + new Vector3(0.5f, 0.5f, 0);
                col = Physics2D.OverlapCircle(pos, 0.4f, roomTiles);
            }

            WorldItem worldItemInstance = Instantiate(worldItem, pos, Quaternion.identity);
            worldItemInstance.SetItem(worldItemInstance.GetMedkit());
            randomItem = UnityEngine.Random.Range(1, 100);
            worldItemInstance.transform.SetParent(spawns.transform, false);
        }
    }

    /// <summary>
    /// Everything this class spawns is parented under spawns, so this removes every enemy, item,
    /// shopkeeper and portal. Destroy takes effect at the end of the frame, so the loop over the
    /// children is not disturbed.
    /// </summary>
    public void ResetAll()
    {
        foreach (Transform child in spawns.transform)
        {
            Destroy(child.gameObject);
        }
    }

    private void Update()
    {
        randomLin = UnityEngine.Random.Range(0, roomArea.size.x);
        randomCol = UnityEngine.Random.Range(0, roomArea.size.y);
        randomEnemyNumber = UnityEngine.Random.Range(5, 10);
        randomItem = UnityEngine.Random.Range(1, 100);
        randomPrice = UnityEngine.Random.Range(100, 140);
    }
}
