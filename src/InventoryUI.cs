/*
 * Toggles the inventory panel with Tab and swaps it against the in-game HUD elements.
 * OpenShopSlots additionally reveals the shop slots and prices.
 */
using UnityEngine;

public class InventoryUI : MonoBehaviour
{
    [SerializeField] GameObject inventory;
    [SerializeField] GameObject shopSlots,prices, activeSlot,filled,cooldownFilled,playerStats;
    public event System.EventHandler OnInventoryOpened;

    public static InventoryUI Instance {get;private set;}

    bool isShown;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        inventory.SetActive(false);
        activeSlot.SetActive(true);
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Tab))
        {
            OpenInventory();
        }
    }

    /// <summary>
    /// OnInventoryOpened fires before the toggle, on both opening and closing. Shop slots and
    /// prices are hidden on every toggle, so OpenShopSlots must be called after this method.
    /// </summary>
    public void OpenInventory()
    {
        OnInventoryOpened?.Invoke(this,System.EventArgs.Empty);
        isShown = !isShown;
        inventory.SetActive(isShown);
        shopSlots.SetActive(false);
        prices.SetActive(false);
        activeSlot.SetActive(!isShown);
        filled.SetActive(!isShown);
        playerStats.SetActive(!isShown);
        cooldownFilled.SetActive(!isShown);
    }

    public void OpenShopSlots()
    { 
        shopSlots.SetActive(true); 
        prices.SetActive(true); 
    }
}
