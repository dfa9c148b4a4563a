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
    /// Integer division runs before the value is converted to float, so 57 gives 5 and not 5.7, and
    /// any roll below 10 gives 0. The item parameter is not used. This changes the asset's stored
    /// field, so the result is shared by everything that uses the asset.
    /// </summary>
    public ArmorStats.ArmorStat SetArmorStat(Item item, int randomHealth, int randomDef, int randomMovement)
    {
        armorStat.maxHealth = randomHealth / 10;
        armorStat.def = randomDef / 10;
        armorStat.movementSpeed = randomMovement / 10;
        armorStat.tooltip = armorStat.SetToolTip();
        armorStat.isSet = true;

        return armorStat;
    }

    public ArmorStat GetArmorStat()
    {
        return armorStat;
    }
}
