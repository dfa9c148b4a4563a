/*
 * Tracks a unit's health, maximum health and flat defense, applies damage and heals, and reports
 * each applied change through OnHealthChanged. Reaching zero health raises OnDeathStatus with the
 * xp and coin reward and destroys the object. The Save setters write raw values with no clamping
 * and no events.
 */
using UnityEngine;

public class DefensiveStats : MonoBehaviour
{
    [SerializeField]
    private float health;
    [SerializeField]
    private float maxHealth;
    [SerializeField]
    private float def;
    [SerializeField]
    private float xpOnDeath;
    [SerializeField]
    private int coinOnDeath;

    public event System.EventHandler OnHealthChanged;

    public class OnDeathStatusEventArgs
    {
        public float xp;
        public int coins;
    }
    public event System.EventHandler<OnDeathStatusEventArgs> OnDeathStatus;

    public float GetHealth()
    {
        return health;
    }

    public float GetMaxHealth()
    {
        return maxHealth;
    }

    /// <summary>
    /// With maxHealth 0 the float division yields NaN or infinity rather than throwing.
    /// </summary>
    public float GetHealthPercentage()
    {
        return health / maxHealth;
    }

    public void SetHealthSave(float value)
    {
        health = value;
    }

    public void SetMaxHeathSave(float value)
    {
        maxHealth = value;
    }

    public void ResetHealthStats()
    {
        maxHealth = 0;
        health = 0;
    }

    /// <summary>
    /// Lowering the maximum clamps current health and ignores fill; raising it refills only when
    /// fill is set. From max 100 and health 80, SetHealth(60, x) gives 60 of 60, while
    /// SetHealth(120, false) gives 80 of 120.
    /// </summary>
    public void SetHealth(float newHealth,bool fill)
    {
        if (maxHealth > newHealth)
        {
            maxHealth = newHealth;
            if (health > newHealth)
            {
                health = newHealth;
            }
            return;
        }
        maxHealth = newHealth;
        if (fill)
        {
            health = maxHealth;
        }
    }

    public void ChangeHealth(float valTaken,bool heal)
    {
        float result;

        // Destroy waits for the end of the frame, so a second lethal hit before then is ignored.
        if (health <= 0)
        {
            return;
        }

        if (!heal)
        {
            // Defense is subtracted as a flat amount and damage never drops below 0, so a hit of
            // 10 against def 3 removes 7.
            result = valTaken - def;
            if (result < 0) result = 0;
        }
        else
        {
            result = valTaken;
        }

        // A heal is negative damage, so health minus result can exceed the cap and is clamped. The
        // death event fires once, before Destroy, so listeners get xp and coins.
        if (health - result <= 0)
        {
            health = 0;
            OnDeathStatus?.Invoke(this, new OnDeathStatusEventArgs
            {
                xp = xpOnDeath,
                coins = coinOnDeath
            });
            Destroy(gameObject);
        }
        else if (health - result > maxHealth)
        {
            health = maxHealth;
        }
        else
        {
            health -= result;
        }
        OnHealthChanged?.Invoke(this, System.EventArgs.Empty);
    }

    public float GetDef()
    {
        return def;
    }

    public void setDef(float newDef)
    {
        def = newDef;
    }
    private void Start()
    {
        // Passing the inspector maximum back in with fill set makes each unit start at full
        // health.
        SetHealth(maxHealth, true);
        setDef(def);
    }
}
