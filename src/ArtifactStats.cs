/*
 * Holds one ArtifactStat preset per artifact category and hands out copies with a tooltip built
 * from their non-neutral values. GetArtifactStat picks the preset by Item.ArtifactCategory, copies
 * it, and fills the copy's tooltip through SetTooltip, so the asset's own fields stay unchanged.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ArtifactStats", menuName = "Scriptable Objects/ArtifactStats")]
public class ArtifactStats : ScriptableObject
{
    [System.Serializable]
    public struct ArtifactStat
    {
        public float maxHealth;
        public float def;
        public float damageBuff;
        public float maxMana;
        public float manaRegen;
        public float cooldownReduction;
        public float movementSpeed;
        public string tooltip;

        /// <summary>
        /// Builds one line per stat that differs from its neutral value, which is 0 for the
        /// additive stats and 1 for cooldownReduction and movementSpeed. Negative numbers already
        /// print their minus sign, so only positive ones get a "+". For maxHealth 20 and def -5,
        /// the text starts with a "+20 hp" line followed by a "-5 def" line.
        /// </summary>
        public string SetTooltip()
        {
            // Concatenation treats the starting null as empty, but if every stat is neutral, null
            // itself is returned.
            string tlp=null;
            if (maxHealth > 0)
            {
                tlp += "+"+maxHealth.ToString() + " hp\n";
            }
            else if (maxHealth < 0) 
            {
                tlp += maxHealth.ToString() + " hp\n";
            }
            if (def > 0)
            {
                tlp += "+" + def.ToString() + " def\n";
            }
            else if (def < 0)
            {
                tlp += def.ToString() + " def\n";
            }
            if (damageBuff > 0)
            {
                tlp += "+" + damageBuff.ToString() + " atk%\n";
            }
            else if (damageBuff < 0)
            {
                tlp += damageBuff.ToString() + " atk%\n";
            }
            if (maxMana > 0)
            {
                tlp += "+" + maxMana.ToString() + " maxMana\n";
            }
            else if (maxMana < 0)
            {
                tlp += maxMana.ToString() + " maxMana\n";
            }
            if (manaRegen > 0)
            {
                tlp += "+" + manaRegen.ToString() + " manaRegen\n";
            }
            else if (manaRegen < 0)
            {
                tlp += manaRegen.ToString() + " manaRegen\n";
            }
            if (cooldownReduction > 1)
            {
                tlp += "+" + cooldownReduction.ToString() + " cooldown reduction\n";
            }
            else if (cooldownReduction < 1)
            {
                tlp += "-" + cooldownReduction.ToString() + " cooldown reduction\n";
            }
            if (movementSpeed > 1)
            {
                // The speed line has no trailing newline and is always the last line added.
                tlp += "x" + movementSpeed.ToString() + " speed";
            }
            else if (movementSpeed < 1)
            {
                tlp += "x" + movementSpeed.ToString() + " speed";
            }

            return tlp;
        }
    }
    public ArtifactStat empty;
    public ArtifactStat glassCannnon;
    public ArtifactStat manaGOD;
    public ArtifactStat ninja;
    public ArtifactStat bruteForce;
    public ArtifactStat powerUp;
    public ArtifactStat sittingDuck;
    public ArtifactStat tank;

    public ArtifactStat GetArtifactStat(Item.ArtifactCategory category)
    {

        // ArtifactStat is a struct, so stats is a copy and the tooltip written below never reaches
        // the stored preset. The default arm covers ArtifactCategory.empty and any undefined
        // value.
        ArtifactStat stats = category switch
        {
            Item.ArtifactCategory.GlassCannon => glassCannnon,
            Item.ArtifactCategory.ManaGOD => manaGOD,
            Item.ArtifactCategory.Ninja => ninja,
            Item.ArtifactCategory.BruteForce => bruteForce,
            Item.ArtifactCategory.PowerUp => powerUp,
            Item.ArtifactCategory.SittingDuck => sittingDuck,
            Item.ArtifactCategory.Tank => tank,
            _ => empty,
        };
        stats.tooltip = stats.SetTooltip();
        return stats;
    }
}
