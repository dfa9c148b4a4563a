/*
 * Shows one chosen player stat as an icon and a value, rereading it on Awake and then every frame.
 * The stat field picks both the player component that is read and the index into statSymbols.
 * statSymbols therefore needs an entry at every index used, up to 6 for manaRegen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GetStats : MonoBehaviour
{

    [SerializeField] private GameObject player;
    [SerializeField] private Image symbol;
    [SerializeField] private TextMeshProUGUI symbolValue;
    [SerializeField] private Stat stat;
    /// <summary>
    /// Sprites are indexed in enum order, from 0 for maxHealth to 6 for manaRegen.
    /// </summary>
    [SerializeField] private Sprite[] statSymbols;

    public enum Stat
    {
        maxHealth,
        def,
        attack,
        atttackSpeed,
        damageBuff,
        maxMana,
        manaRegen,
    }
    
    public void SetStats()
    {
        switch (stat)
        {
            case Stat.maxHealth:
                symbol.sprite = statSymbols[0];
                symbolValue.text = player.GetComponent<DefensiveStats>().GetMaxHealth().ToString();
                break;
            case Stat.def:
                symbol.sprite = statSymbols[1];
                symbolValue.text = player.GetComponent<DefensiveStats>().GetDef().ToString();
                break;
            case Stat.attack:
                symbol.sprite = statSymbols[2];
                symbolValue.text = player.GetComponent<OffensiveStats>().GetAttack().ToString();
                break;
            case Stat.atttackSpeed:
                symbol.sprite = statSymbols[3];
                symbolValue.text = player.GetComponent<OffensiveStats>().GetAttackSpeed().ToString();
                break;
            case Stat.damageBuff:
                symbol.sprite = statSymbols[4];
                // The damage buff and mana regeneration are shown with a percent sign appended;
                // the other stats are plain numbers.
                symbolValue.text = player.GetComponent<OffensiveStats>().GetDamageBuff().ToString() + "%";
                break;
            case Stat.maxMana:
                symbol.sprite = statSymbols[5];
                symbolValue.text = player.GetComponent<PlayerManaStats>().GetMaxMana().ToString();
                break;
            case Stat.manaRegen:
                symbol.sprite = statSymbols[6];
                symbolValue.text = player.GetComponent<PlayerManaStats>().GetManaRegen().ToString() + "%";
                break;
        }
    }

    /// <summary>
    /// Filling the values in Awake means the text is correct on the first frame; player must
    /// already be assigned.
    /// </summary>
    private void Awake()
    {
        SetStats();
    }

    /// <summary>
    /// Refreshing every frame keeps the text in step with stat changes without any event wiring, at
    /// the cost of GetComponent lookups each frame.
    /// </summary>
    private void Update()
    {
        SetStats();
    }
}
