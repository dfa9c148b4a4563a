/*
 * Holds the player's mana pool, regenerates it each frame while it is below maximum, and spends it
 * through ChangeMana, which refuses any cost larger than the current mana.
 */
using UnityEngine;

public class PlayerManaStats : MonoBehaviour
{
    [SerializeField]
    private float maxMana;
    [SerializeField]
    private float mana;
    [SerializeField]
    private float manaRegen;
    [SerializeField] float standardRegen = 0.1f;

    public event System.EventHandler OnManaChanged;

    public float GetMana()
    {
        return mana;
    }

    public float GetMaxMana()
    {
        return maxMana;
    }

    public void SetManaSave(float value)
    {
        mana = value;
    }

    public void SetMaxManaSave(float value)
    {
        maxMana = value;
    }

    public void ResetManaStat()
    {
        maxMana = 0;
        mana = 0;
    }

    public float GetManaPercentage()
    {
        return mana / maxMana;
    }

    /// <summary>
    /// The maximum is always replaced; current mana drops to the new maximum if it is above it, or
    /// is refilled when fill is set.
    /// </summary>
    public void SetMana(float newMana,bool fill)
    {
        maxMana = newMana;
        if ((mana > newMana)|| fill)
        {
            mana = newMana;
        }
    }

    public void RegenMana()
    {
        // Regeneration per frame is standardRegen scaled by manaRegen as a percentage: 0.1 with
        // manaRegen 50 adds 0.05 per frame, capped at maxMana. With manaRegen 0, nothing changes
        // and no event fires.
        float manaRegenInPercentage = standardRegen * (manaRegen/100f);
        if (manaRegenInPercentage != 0)
        {
            if (mana != maxMana)
            {
                mana += manaRegenInPercentage;
                if (mana > maxMana)
                {
                    mana = maxMana;
                }
                OnManaChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Spends only when enough mana remains; otherwise it logs and returns false, leaving mana
    /// untouched.
    /// </summary>
    public bool ChangeMana(int valTaken)
    {
        if (mana >= valTaken)
        {
            mana -= valTaken;
            return true;
        }
        else
        {
            Debug.Log("Not enough mana!");
            return false;
        }
    }

    public float GetManaRegen()
    {
        return manaRegen;
    }
    public void SetManaRegen(float newRegen)
    {
        manaRegen = newRegen;
    }
    private void Start()
    {
        SetMana(maxMana,true);
        SetManaRegen(manaRegen);
    }
    private void Update()
    {
        if (mana < maxMana)
        {
            RegenMana();
        }
    }

}
