using UnityEngine;

[CreateAssetMenu(fileName = "ArmorStats", menuName = "Scriptable Objects/ArmorStats")]
public class ArmorStats : ScriptableObject
{
    public ArmorStat armorStat;

    

    [System.Serializable]
    public struct ArmorStat
    {
        public float maxHealth;
        public float def;
        public float movementSpeed;
        public string tooltip;
        public bool isSet;

        public string SetToolTip() {
            string armorStat = "";

            armorStat += maxHealth.ToString() + " hp\n";
            armorStat += def.ToString() + " def\n";
            armorStat += "x" + movementSpeed.ToString() + " speed";

            return armorStat;
        }

    }
    /// <summary>
    /// Each roll is divided by 10, so 57 gives 5.7. The item parameter is not used. This changes the
    /// asset's stored field, so the result is shared by everything that uses the asset.
    /// </summary>
    public ArmorStat SetArmorStat(Item item, int randomHealth, int randomDef, int randomMovement)
    {
        armorStat.maxHealth = randomHealth / 10f;
        armorStat.def = randomDef / 10f;
        armorStat.movementSpeed = randomMovement / 10f;
        armorStat.tooltip = armorStat.SetToolTip();
        armorStat.isSet = true;

        return armorStat;
    }

    public ArmorStat GetArmorStat()
    {
        return armorStat;
    }
}
