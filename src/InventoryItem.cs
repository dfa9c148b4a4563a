/*
 * Represents a draggable item in the inventory UI. It loads its sprite, shows a tooltip on hover,
 * and moves between InventorySlot parents by drag and drop. A drag lifts it onto the canvas and
 * remembers its origin. The drop charges coins when the origin is a shop, applies or removes
 * artifact and armor stats through InventoryManager, and then places the item, swaps it with the
 * target's occupant, or sends it back.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventoryItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler,
    IPointerExitHandler
{
    [HideInInspector] public Item item; // The item that this slot holds
    /// <summary>
    /// Set to the current parent when a drag begins; OnEndDrag reads it as the drop target, so if
    /// it is left unchanged the item lands back in its own slot.
    /// </summary>
    [HideInInspector] public Transform parentAfterDrag;
    [SerializeField] private Image image;

    private Transform parentBeforeDrag;

    public void InitialiseItem(Item newItem)
    {
        item = newItem;
        // Loads every sprite under Resources/Sprites/<spriteSheet> and picks the one named
        // imageName; if none matches, FirstOrDefault gives null and the image has no sprite.
        Sprite itemSprite = Resources.LoadAll<Sprite>("Sprites/" + newItem.spriteSheet)
                                .FirstOrDefault(s => s.name == newItem.imageName);
        image.sprite = itemSprite;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("Hovering on item: " + item.name);
        // Only artifacts, armor and weapons get a tooltip, each read from its own stats for the
        // item's category; other types show nothing on hover.
        if (item.type == Item.ItemType.Artifact)
        {
            ArtifactStats.ArtifactStat artifactValues = item.artifactStats.GetArtifactStat(item.artifactCategory);
            InventoryManager.Instance.SetTooltipText(artifactValues.tooltip);
            InventoryManager.Instance.ShowTooltip(true);
        }
        else if (item.type == Item.ItemType.Armor)
        {
            ArmorStats.ArmorStat armorValue = item.armorStats.GetArmorStat();
            InventoryManager.Instance.SetTooltipText(armorValue.tooltip);
            InventoryManager.Instance.ShowTooltip(true);
        }
        else if (item.type == Item.ItemType.Weapon)
        {
            WeaponStats.WeaponStat weaponValues = item.weaponStats.GetWeaponStat(item.weaponCategory);
            InventoryManager.Instance.SetTooltipText(weaponValues.tooltip);
            Debug.Log(weaponValues.tooltip);
            InventoryManager.Instance.ShowTooltip(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        InventoryManager.Instance.ShowTooltip(false);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Clearing the slot's inventoryItem makes the origin slot read as empty for the whole
        // drag.
        parentBeforeDrag = parentAfterDrag = transform.parent;
        parentBeforeDrag.gameObject.GetComponent<InventorySlot>().inventoryItem = null;
        Canvas canvas = GetComponentInParent<Canvas>();

        // Moving the item to the canvas and making it the last sibling draws it above every other
        // element of that canvas while it follows the pointer.
        transform.SetParent(canvas.transform);
        transform.SetAsLastSibling();
        // Turning off raycasts lets pointer events reach the slot under the item instead of the
        // item itself; this is restored at the end of the drag.
        image.raycastTarget = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Active items do not follow the pointer. Any other item is destroyed if D is pressed
        // during a drag event while the pointer is over UI.
        if (item.type != Item.ItemType.Active)
        {
            transform.position = eventData.position;
            if (EventSystem.current.IsPointerOverGameObject() && Input.GetKeyDown(KeyCode.D))
            {
                Destroy(gameObject);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        InventorySlot parentAfterSlot = parentAfterDrag.GetComponentInParent<InventorySlot>();
        InventorySlot parentBeforeSlot = parentBeforeDrag.GetComponentInParent<InventorySlot>();
        bool isBuyable = true;
        bool isShop = false;
        int cost = 0;

        // A shop item is paid for only if CanAddCoins(-cost) allows it; otherwise it is put back
        // and isBuyable blocks every placement below.
        if (parentBeforeSlot.itemType == Item.ItemType.Shop)
        {
            cost = InventoryManager.Instance.GetCoinCost();
            isBuyable = XPManager.Instance.CanAddCoins(-cost);
            if (!isBuyable)
            {
                transform.SetParent(parentBeforeDrag);
            }
            else
            {
                isShop = true;
            }
        }

        // The trash slot's first child is destroyed: this item if the trash was empty, otherwise
        // the one thrown earlier. Shop items skip this. Worn armor or an artifact takes its stats off.
        if (parentAfterSlot.itemType == Item.ItemType.Trash && parentBeforeSlot.itemType != Item.ItemType.Shop)
        {
            if (parentBeforeSlot.itemType == Item.ItemType.Artifact)
            {
                InventoryManager.Instance.SetArtifactStats(item, -1);
            }

            if (parentBeforeSlot.itemType == Item.ItemType.Armor)
            {
                InventoryManager.Instance.SetArmorStats(item, -1);
            }
            transform.SetParent(parentAfterDrag);
            Destroy(parentAfterSlot.transform.GetChild(0).gameObject);
        }

        // The target's children are counted after any trash move. Unity's Destroy only takes
        // effect at the end of the frame, so a child destroyed above is still counted here.
        int childCount = parentAfterDrag.childCount;
        // Placement needs the target slot to accept this item's type.
        if (isBuyable && isValid(item, parentAfterDrag))
        {
            {
                // Stats are added once for entering an equip slot and removed once for leaving
                // one. Moving between two artifact slots, for example, gives +1 then -1, a net
                // change of zero.
                if (parentAfterSlot.itemType == Item.ItemType.Artifact)
                {
                    InventoryManager.Instance.SetArtifactStats(item, 1);
                }

                if (parentBeforeSlot.itemType == Item.ItemType.Artifact)
                {
                    InventoryManager.Instance.SetArtifactStats(item, -1);
                }

                if (parentAfterSlot.itemType == Item.ItemType.Armor)
                {
                    InventoryManager.Instance.SetArmorStats(item, 1);
                }

                if (parentBeforeSlot.itemType == Item.ItemType.Armor)
                {
                    InventoryManager.Instance.SetArmorStats(item, -1);
                }

                // With an empty target, the coins are spent only now, just before the item is
                // placed.
                if (childCount == 0)
                {
                    if (isShop)
                    {
                        XPManager.Instance.AddCoins(-cost);
                    }
                    transform.SetParent(parentAfterDrag);
                }
                else
                {
                    Transform otherInventoryItem = parentAfterDrag.GetChild(0);
                    InventoryItem otherItem = otherInventoryItem.GetComponent<InventoryItem>();
                    // With an occupied target, the two items swap only if the occupant fits the
                    // origin slot. The occupant's stats mirror this item's, coming off the target
                    // slot's type and going onto the origin's.
                    if (isValid(otherItem.item, parentBeforeDrag))
                    {
                        if (parentAfterSlot.itemType == Item.ItemType.Artifact)
                        {
                            InventoryManager.Instance.SetArtifactStats(otherItem.item, -1);
                        }

                        if (parentBeforeSlot.itemType == Item.ItemType.Artifact)
                        {
                            InventoryManager.Instance.SetArtifactStats(otherItem.item, 1);
                        }

                        if (parentAfterSlot.itemType == Item.ItemType.Armor)
                        {
                            InventoryManager.Instance.SetArmorStats(otherItem.item, -1);
                        }

                        if (parentBeforeSlot.itemType == Item.ItemType.Armor)
                        {
                            InventoryManager.Instance.SetArmorStats(otherItem.item, 1);
                        }
                        
                        otherInventoryItem.SetParent(parentBeforeDrag);
                        if (isShop)
                        {
                            XPManager.Instance.AddCoins(-cost);
                        }
                        transform.SetParent(parentAfterDrag);
                    }
                    else
                    {
                        // The displaced item does not fit the origin slot, so nothing moves or is
                        // bought: this item goes back, and the stats put on or taken off above are undone.
                        if (parentAfterSlot.itemType == Item.ItemType.Artifact)
                        {
                            InventoryManager.Instance.SetArtifactStats(item, -1);
                        }

                        if (parentBeforeSlot.itemType == Item.ItemType.Artifact)
                        {
                            InventoryManager.Instance.SetArtifactStats(item, 1);
                        }

                        if (parentAfterSlot.itemType == Item.ItemType.Armor)
                        {
                            InventoryManager.Instance.SetArmorStats(item, -1);
                        }

                        if (parentBeforeSlot.itemType == Item.ItemType.Armor)
                        {
                            InventoryManager.Instance.SetArmorStats(item, 1);
                        }
                        transform.SetParent(parentBeforeDrag);
                    }
                }
            }
        }
        else
        {
            // An unaffordable item, or one the target rejects, goes back to its origin; no stats
            // were changed on this path.
            transform.SetParent(parentBeforeDrag);
        }

        // Restoring raycasts lets the item be hovered and dragged again once it is placed.
        image.raycastTarget = true;
    }

    /// <summary>
    /// The slot is found from parent upward. A RegularItem slot accepts any type; any other slot
    /// needs an exact match, so a Weapon is refused by an Armor slot.
    /// </summary>
    private bool isValid(Item item, Transform parent) // Check if the item is of correct item type
    {
        InventorySlot slot = parent.GetComponentInParent<InventorySlot>();
        if (slot.itemType == Item.ItemType.RegularItem || slot.itemType == item.type)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
