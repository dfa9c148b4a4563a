using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every item of the game, so a save can name an item by its ID.
/// </summary>
public class ItemDatabase : MonoBehaviour
{
    public static ItemDatabase Instance { get; private set; }

    [SerializeField] private List<Item> items;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Returns null when no item has that ID.
    /// </summary>
    public Item GetItemByID(string id)
    {
        foreach (Item item in items)
        {
            if (item.itemID == id)
            {
                return item;
            }
        }
        return null;
    }
}
