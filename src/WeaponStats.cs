/*
 * Holds one WeaponStat preset per weapon category and returns a copy with its tooltip filled in;
 * Weapon.InitializeWeaponProperties reads these copies.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WeaponStats", menuName = "Scriptable Objects/WeaponStats")]
public class WeaponStats : ScriptableObject
{
    [System.Serializable]
    public struct WeaponStat
    {
        public float damage;
        public float attackRange;
        public float attackSpeed;
        public float attackDelay;
        public float attackPointPosition;
        public float knockbackPower;
        public AbilitySO abilitySO;
        public string tooltip;
        public AudioClip swingAudio;

        /// <summary>
        /// Lists damage, range, attack speed and knockback when they are nonzero, then always
        /// appends the ability name, so abilitySO must be assigned. For damage 5 and range 1.5, the
        /// text is "5 atk" and "1.5 range" on separate lines, followed by the name.
        /// </summary>
        public string SetToolTip()
        {
            string tlp=null;
            if (damage != 0)
            {
                tlp += damage.ToString() + " atk\n";
            }
            if (attackRange != 0)
            {
                tlp += attackRange.ToString() + " range\n";
            }
            if (attackSpeed != 0)
            {
                tlp += attackSpeed.ToString() + " atkSpeed\n";
            }
            if (knockbackPower != 0)
            {
                tlp += knockbackPower.ToString() + " knockback\n";
            }
            tlp += abilitySO.name;
            return tlp;
        }
    }

    public WeaponStat shortRanged;
    public WeaponStat mediumRanged;
    public WeaponStat longRanged;
    public WeaponStat ranged;

    public WeaponStat GetWeaponStat(Item.WeaponCategory category)
    {
        // The struct is copied, so the tooltip never reaches the stored preset; unknown categories
        // fall back to shortRanged.
        WeaponStat stats = category switch
        {
                Item.WeaponCategory.ShortRange => shortRanged,
                Item.WeaponCategory.MediumRange => mediumRanged,
                Item.WeaponCategory.LongRange => longRanged,
                Item.WeaponCategory.Ranged => ranged,
                _ => shortRanged
            };
        stats.tooltip = stats.SetToolTip();
        return stats;
    }
}
