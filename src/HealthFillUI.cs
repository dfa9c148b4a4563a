/*
 * Mirrors the player's health on an Image fill and updates only when DefensiveStats raises
 * OnHealthChanged. The player object must carry DefensiveStats when Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthFillUI : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private GameObject player;
    DefensiveStats defensiveStats;

    void Awake()
    {
        defensiveStats = player.GetComponent<DefensiveStats>();
        defensiveStats.OnHealthChanged += DefensiveStats_OnHealthChanged;
    }

    private void DefensiveStats_OnHealthChanged(object sender,System.EventArgs e)
    {
        image.fillAmount = defensiveStats.GetHealthPercentage();
    }
}
