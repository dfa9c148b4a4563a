/*
 * Stores a unit's base attack, attack speed and a percentage damage buff, and combines attack and
 * buff in DamageDealt.
 */
using UnityEngine;

public class OffensiveStats : MonoBehaviour
{
    [SerializeField]
    private float attack;
    [SerializeField]
    private float attackSpeed;
    [SerializeField]
    private float damageBuff;

    public float GetAttack()
    {
        return attack;
    }

    public void SetAttack(float newAttack)
    {
        attack = newAttack;
    }

    public void ChangeDamageBuff(float damageBoost)
    {
        damageBuff += damageBoost;
    }

    /// <summary>
    /// The buff is a percentage added on top of attack: attack 10 with buff 25 deals 10 + 10 × 0.25
    /// = 12.5.
    /// </summary>
    public float DamageDealt()
    {
        float damageBuffInPercentage = damageBuff/100f;
        return attack + attack * damageBuffInPercentage;
    }

    public float GetAttackSpeed()
    {
        return attackSpeed;
    }

    public void SetAttackSpeed(float newAttackSpeed)
    {
        attackSpeed = newAttackSpeed;
    }

    public float GetDamageBuff()
    {
        return damageBuff;
    }

    private void Start()
    {
        // Start overwrites any inspector values for attack and attack speed with 1.
        SetAttack(1);
        SetAttackSpeed(1);
    }

}
