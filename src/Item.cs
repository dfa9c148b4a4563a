/*
 * Describes one inventory item as an asset: display and identity strings, an ItemType, a stackable
 * flag, and separate sections of data for weapons, armor and artifacts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemSO", menuName = "Scriptable Objects/ItemSO")]
public class Item : ScriptableObject
{
    public string imageName;
    public string spriteSheet;
    public string itemID;

    public enum ItemType
    {
        Weapon,
        Armor,
        Artifact,
        RegularItem,
        Active,
        Trash,
        Shop
    }
    public ItemType type;
    public bool stackable;


    //weapon specific

    public enum WeaponCategory
    {
        ShortRange,
        MediumRange,
        LongRange,
        Ranged
    }
    [Header("Weapon Specific")]
    public WeaponCategory weaponCategory;
    public WeaponStats weaponStats;

    //armor specific
    [Header("Armor Specific")]
    public ArmorStats armorStats;


    //artifact specific
    public enum ArtifactCategory
    {
        /// <summary>
        /// Because empty is the first value, it is the default for new assets, and ArtifactStats
        /// maps it to its empty preset; likewise ShortRange is the default weapon category.
        /// </summary>
        empty,
        GlassCannon,
        ManaGOD,
        Ninja,
        BruteForce,
        PowerUp,
        SittingDuck,
        Tank
    }
    [Header("Artifact Specific")]
    public ArtifactCategory artifactCategory;
    public ArtifactStats artifactStats;
}
