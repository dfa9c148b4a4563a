using UnityEngine;

/// <summary>
/// An item lying in a room. The player picks it up by touching it: a medkit heals at once, any
/// other item goes into the inventory, and it stays where it is while the inventory is full.
/// </summary>
public class WorldItem : MonoBehaviour
{
    [SerializeField] private Item medkit;
    [SerializeField] private Item[] shopPool;
    [SerializeField] private Item[] treasurePool;
    [SerializeField] private float medkitHeal;

    private Item item;

    public void SetItem(Item newItem)
    {
        item = newItem;
    }

    public Item GetMedkit()
    {
        return medkit;
    }

    public Item PickItemShopPool(int roll)
    {
        return shopPool[roll % shopPool.Length];
    }

    public Item PickItemTreasurePool(int roll)
    {
        return treasurePool[roll % treasurePool.Length];
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
        if (item == medkit)
        {
            // A heal is negative damage.
            other.GetComponent<DefensiveStats>().ChangeHealth(-medkitHeal, true);
            Destroy(gameObject);
        }
        else if (InventoryManager.Instance.AddItem(item))
        {
            Destroy(gameObject);
        }
    }
}
