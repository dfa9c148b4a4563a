/*
 * Lets the player open the shop by pressing T while inside this object's trigger. The three
 * stocked items are pushed to InventoryManager, and then the inventory and shop slots are shown.
 */
using UnityEngine;

public class ShopKeeper : MonoBehaviour
{
    bool isInside;
    Item[] shopItems;
    int itemPrice;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            isInside=true;
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            isInside = false;
        }
    }

    void Awake()
    {
        shopItems = new Item[3];
    }

    void Update()
    { 
        if((isInside) && (Input.GetKeyDown(KeyCode.T)))
        {
            // Pushes every slot of the array set in Awake.
            for (int i = 0; i < shopItems.Length; i++)
            {
                InventoryManager.Instance.SetShopItem(i,itemPrice,shopItems[i]);
            }
            InventoryUI.Instance.OpenInventory();
            InventoryUI.Instance.OpenShopSlots();
        }
    }
    /// <summary>
    /// index must be 0 to 2. Every SetItem replaces the single itemPrice, so all slots are pushed
    /// with the last price that was set.
    /// </summary>
    public void SetItem(int index,int price,Item item)
    {
        shopItems[index] = item;
        itemPrice = price;
    }
}
