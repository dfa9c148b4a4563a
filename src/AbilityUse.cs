using UnityEngine;

/// <summary>
/// Uses the player's ability on Fire2 once its cooldown has passed, if the mana cost can be paid.
/// </summary>
public class AbilityUse : MonoBehaviour
{
    [SerializeField] private AbilitySO ability;
    [SerializeField] private LayerMask enemyLayers;

    private PlayerManaStats playerManaStats;
    private float cooldownMultiplier = 1f;
    private float nextUseTime;

    void Awake()
    {
        playerManaStats = GetComponent<PlayerManaStats>();
    }

    void Update()
    {
        if (ability != null && Input.GetButtonDown("Fire2") && Time.time >= nextUseTime && playerManaStats.ChangeMana(ability.manaCost))
        {
            ability.Activate(gameObject, enemyLayers);
            nextUseTime = Time.time + ability.cooldown * cooldownMultiplier;
        }
    }

    public void SwitchAbility(AbilitySO newAbility)
    {
        ability = newAbility;
    }

    /// <summary>
    /// sign 1 multiplies the cooldown multiplier by multiplier, -1 divides it again, for artifacts
    /// put on and taken off.
    /// </summary>
    public void ChangeCooldownMultiplier(float multiplier, int sign)
    {
        if (sign > 0)
        {
            cooldownMultiplier *= multiplier;
        }
        else
        {
            cooldownMultiplier /= multiplier;
        }
    }
}
