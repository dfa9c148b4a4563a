/*
 * Shows the player's mana as an Image fill, polling PlayerManaStats every frame instead of
 * subscribing to an event.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManaFillUI : MonoBehaviour
{
    [SerializeField] Image image;
    [SerializeField] GameObject player;
    PlayerManaStats playerManaStats;

    void Awake()
    {
        playerManaStats = player.GetComponent<PlayerManaStats>();
    }

    private void Update()
    {
        image.fillAmount = playerManaStats.GetManaPercentage();
    }
}
