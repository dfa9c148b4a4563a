using UnityEngine;

/*
Abilities will be an S.O. that contains information about it. It will have an enum for whether the ability is a weapon or character based ability.
*/
[CreateAssetMenu(fileName = "AbilitySO", menuName = "Scriptable Objects/AbilitySO")]
public class AbilitySO : ScriptableObject
{
    public float cooldown;
    public float activeTime;
    public int manaCost;

    public Sprite sprite;

    public AbilityType abilityType;

    public string description;
    public enum AbilityType
    {
        Character,
        Weapon
    }

    /// <summary>
    /// Does nothing in the base class; subclasses supply the effect.
    /// </summary>
    public virtual void Activate(GameObject player, LayerMask enemyLayers)
    {
    }
}
