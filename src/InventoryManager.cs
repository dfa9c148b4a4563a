using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Owns the slots: fills them, reads them for saving, shows the tooltip and the shop prices, and puts
/// the stats of worn armor and artifacts on the player.
/// </summary>
public class InventoryManager : MonoBehaviour
{
    public static InventoryManager Instance { get; private set; }

    [SerializeField] private InventorySlot[] inventorySlots;
    [SerializeField] private InventorySlot[] weaponSlots;
    [SerializeField] private InventorySlot[] shopSlots;
    [SerializeField] private InventorySlot activeSlot;
    [SerializeField] private InventorySlot armourSlot;
    [SerializeField] private InventorySlot artefactSlot;
    [SerializeField] private InventoryItem inventoryItemPrefab;
    [SerializeField] private GameObject tooltip;
    [SerializeField] private TextMeshProUGUI tooltipText;
    [SerializeField] private TextMeshProUGUI[] priceTexts;
    [SerializeField] private GameObject player;

    private Item starterWeapon;
    private int coinCost;

    void Awake()
    {
        Instance = this;
    }

    public void SetStarterWeapon(Item item)
    {
        starterWeapon = item;
    }

    /// <summary>
    /// Puts the starter weapon into weapon slot 0 and equips it.
    /// </summary>
    public void AssignStarterWeapon()
    {
        AddItemToSpecificSlot(starterWeapon, weaponSlots[0]);
        Weapon weapon = player.GetComponentInChildren<Weapon>();
        weapon.weaponItem = starterWeapon;
        weapon.InitializeWeaponProperties();
    }

    public void SetTooltipText(string text)
    {
        tooltipText.text = text;
    }

    public void ShowTooltip(bool show)
    {
        tooltip.SetActive(show);
    }

    /// <summary>
    /// Shop slot index holds item, or nothing for null; the price is shown and is what a purchase
    /// costs.
    /// </summary>
    public void SetShopItem(int index, int price, Item item)
    {
        EmptySlot(shopSlots[index]);
        if (item != null)
        {
            AddItemToSpecificSlot(item, shopSlots[index]);
        }
        coinCost = price;
        priceTexts[index].text = price.ToString();
    }

    public int GetCoinCost()
    {
        return coinCost;
    }

    /// <summary>
    /// sign 1 puts the armor's stats on the player, -1 takes them off.
    /// </summary>
    public void SetArmorStats(Item item, int sign)
    {
        ArmorStats.ArmorStat stats = item.armorStats.GetArmorStat();
        SetSharedStats(stats.maxHealth, stats.def, stats.movementSpeed, sign);
    }

    /// <summary>
    /// sign 1 puts the artifact's stats on the player, -1 takes them off.
    /// </summary>
    public void SetArtifactStats(Item item, int sign)
    {
        ArtifactStats.ArtifactStat stats = item.artifactStats.GetArtifactStat(item.artifactCategory);
        SetSharedStats(stats.maxHealth, stats.def, stats.movementSpeed, sign);
        PlayerManaStats playerManaStats = player.GetComponent<PlayerManaStats>();
        player.GetComponent<OffensiveStats>().ChangeDamageBuff(sign * stats.damageBuff);
        playerManaStats.SetMana(playerManaStats.GetMaxMana() + sign * stats.maxMana, false);
        playerManaStats.SetManaRegen(playerManaStats.GetManaRegen() + sign * stats.manaRegen);
        player.GetComponent<AbilityUse>().ChangeCooldownMultiplier(stats.cooldownReduction, sign);
    }

    /// <summary>
    /// The stats that armor and artifacts both carry: max health (no fill), def and movement speed.
    /// </summary>
    private void SetSharedStats(float maxHealth, float def, float movementSpeed, int sign)
    {
        DefensiveStats defensiveStats = player.GetComponent<DefensiveStats>();
        defensiveStats.SetHealth(defensiveStats.GetMaxHealth() + sign * maxHealth, false);
        defensiveStats.setDef(defensiveStats.GetDef() + sign * def);
        player.GetComponent<MovementScript>().ChangeSpeedMultiplier(movementSpeed, sign);
    }

    public InventorySlot GetInventorySlot(int index)
    {
        return SlotAt(inventorySlots, index);
    }

    public InventorySlot GetWeaponSlot(int index)
    {
        return SlotAt(weaponSlots, index);
    }

    public InventorySlot GetShopSlot(int index)
    {
        return SlotAt(shopSlots, index);
    }

    public InventorySlot GetActiveSlot()
    {
        return activeSlot;
    }

    public InventorySlot GetArmourSlot()
    {
        return armourSlot;
    }

    public InventorySlot GetArtefactSlot()
    {
        return artefactSlot;
    }

    public Item GetActiveSlotItem()
    {
        return ItemIn(activeSlot);
    }

    public Item GetArmourSlotItem()
    {
        return ItemIn(armourSlot);
    }

    public Item GetArtefactSlotItem()
    {
        return ItemIn(artefactSlot);
    }

    public Item[] GetInventorySlotsItem()
    {
        return ItemsIn(inventorySlots);
    }

    public Item[] GetWeaponSlotsItem()
    {
        return ItemsIn(weaponSlots);
    }

    public Item[] GetShopSlotsItem()
    {
        return ItemsIn(shopSlots);
    }

    /// <summary>
    /// A new armor gets its stats rolled here, once.
    /// </summary>
    public void AddItemToSpecificSlot(Item item, InventorySlot slot)
    {
        InventoryItem inventoryItem = Instantiate(inventoryItemPrefab, slot.transform);
        inventoryItem.InitialiseItem(item);
        slot.inventoryItem = inventoryItem;
        if (item.type == Item.ItemType.Armor && !item.armorStats.GetArmorStat().isSet)
        {
            item.armorStats.SetArmorStat(item, Random.Range(50, 201), Random.Range(10, 31), Random.Range(8, 13));
        }
    }

    /// <summary>
    /// Puts the item into the first empty inventory slot; false when every slot is full.
    /// </summary>
    public bool AddItem(Item item)
    {
        foreach (InventorySlot slot in inventorySlots)
        {
            if (slot.transform.childCount == 0)
            {
                AddItemToSpecificSlot(item, slot);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Every slot is empty at once: the items are taken off now and destroyed at the end of the frame.
    /// Worn armor and artifacts take their stats off the player, as a drag out of their slots does.
    /// </summary>
    public void ClearAllSlots()
    {
        if (GetArmourSlotItem() != null)
        {
            SetArmorStats(GetArmourSlotItem(), -1);
        }
        if (GetArtefactSlotItem() != null)
        {
            SetArtifactStats(GetArtefactSlotItem(), -1);
        }
        List<InventorySlot> slots = new List<InventorySlot>(inventorySlots);
        slots.AddRange(weaponSlots);
        slots.AddRange(shopSlots);
        slots.Add(activeSlot);
        slots.Add(armourSlot);
        slots.Add(artefactSlot);
        foreach (InventorySlot slot in slots)
        {
            EmptySlot(slot);
        }
    }

    private void EmptySlot(InventorySlot slot)
    {
        foreach (Transform child in slot.transform)
        {
            child.SetParent(null);
            Destroy(child.gameObject);
        }
        slot.inventoryItem = null;
    }

    private static InventorySlot SlotAt(InventorySlot[] slots, int index)
    {
        return index >= 0 && index < slots.Length ? slots[index] : null;
    }

    /// <summary>
    /// Reads the slot's child, so it works while the inventory is closed.
    /// </summary>
    private static Item ItemIn(InventorySlot slot)
    {
        return slot.transform.childCount > 0 ? slot.transform.GetChild(0).GetComponent<InventoryItem>().item : null;
    }

    private static Item[] ItemsIn(InventorySlot[] slots)
    {
        Item[] items = new Item[slots.Length];
        for (int i = 0; i < slots.Length; i++)
        {
            items[i] = ItemIn(slots[i]);
        }
        return items;
    }
}
