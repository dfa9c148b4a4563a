using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A slot that takes one item of its type; a dropped item is handed this slot as its new parent.
/// </summary>
public class InventorySlot : MonoBehaviour, IDropHandler
{
    public InventoryItem inventoryItem;
    public Item.ItemType itemType;

    public void OnDrop(PointerEventData eventData)
    {
        InventoryItem droppedItem = eventData.pointerDrag.GetComponent<InventoryItem>();
        droppedItem.parentAfterDrag = transform;
        inventoryItem = droppedItem;
    }
}
