/*
 * Tracks the player's xp, level and coins, and turns each level-up into an ability offer. AddXp
 * advances at most one level per call and, while abilities remain, pauses the game with timeScale
 * 0 and shows one randomly chosen ability. ChangeAbility equips that ability and Ignore declines
 * it; both remove it from the pool and resume time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using TMPro;


public class XPManager : MonoBehaviour
{
    int currentLevel;
    int maxLevel;
    int random;
    int index;
    float xpLevel;
    int playerCoins;

    /// <summary>
    /// Holds one threshold per level, and the number of thresholds sets maxLevel in Awake.
    /// </summary>
    [SerializeField] float[] experienceThreshold;
    [SerializeField] List<AbilitySO> abilityList;
    [SerializeField] AbilityUse ability; 
    [SerializeField] GameObject LevelUpUI;
    [SerializeField] UnityEngine.UI.Image abilitySprite;
    [SerializeField] GameObject InventoryUI;
    [SerializeField] GameObject InventoryMenu;
    [SerializeField] TextMeshProUGUI abilityName, description,coinsCount;
    AudioManager audioManager;
    

    public event EventHandler OnXpChanged;


    public static XPManager Instance {get;private set;}


    public void AddXp(float xpAdded)
    {
        // Added xp is truncated to a whole number. With threshold 100, xp 90 plus 30 gives 120,
        // which leaves 20 after the level-up. 90 plus 250 also gains only one level and keeps 340
        // % 100 = 40.
        xpLevel += (int)xpAdded;

        if (currentLevel < maxLevel && xpLevel >= experienceThreshold[currentLevel])
        {
            Debug.Log("XPPP");
            xpLevel %= experienceThreshold[currentLevel];
            currentLevel++;
            // Each offer takes its ability out of the pool; once the pool is empty nothing is offered.
            if (abilityList.Count > 0)
            {
                AbilityChoice();
                InventoryUI.SetActive(false);
                LevelUpUI.SetActive(true);
                Time.timeScale = 0f;
            }
            audioManager.PlaySFX(audioManager.playerLevelUpSound);
        }

        OnXpChanged?.Invoke(this,EventArgs.Empty);
    }
    public int GetCoins(){
        return playerCoins;
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    public float GetCurrentXp()
    {
        return xpLevel;
    }

    public void SetCoins(int coins)
    {
        playerCoins = coins;
    }

    public void SetCurrentLevel(int level)
    {
        currentLevel=level;
    }

    public void SetCurrentXp(float xp)
    {
        xpLevel = xp;
    }

    public float GetXpPercentage()
    {
        Debug.Log(xpLevel);
        // At the last level the bar reports full, which also keeps the index inside
        // experienceThreshold.
        if (currentLevel >= maxLevel)
        {
            return 1f;
        }
        Debug.Log(experienceThreshold[currentLevel]);
        return xpLevel / experienceThreshold[currentLevel];
    }

    public void ResetLevelAndCoins()
    {
        xpLevel = 0;
        currentLevel = 0;
        playerCoins = 0;
    }

    public bool CanAddCoins(int coins)
    {
        // Rejects a change only when it would leave the coin total below zero.
        if (playerCoins + coins < 0)
        {
            return false;
        }
        else return true;
    }

    public void AddCoins(int coins)
    {
        playerCoins += coins;
        coinsCount.text=playerCoins.ToString() + " coins";
    }

    void Awake()
    {
        Instance = this;
        maxLevel = experienceThreshold.Count();
        audioManager = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManager>();
    }

    void Update()
    {
        // A new random index is drawn every frame, and the value from the latest frame decides the
        // offer. Range(0, 0) returns 0 when the pool is empty.
        random=UnityEngine.Random.Range(0,abilityList.Count());
    }

    void AbilityChoice()
    {
        // index stays fixed after the offer, so ChangeAbility and Ignore act on the ability that
        // was shown.
        index=random;
        abilitySprite.sprite=abilityList[index].sprite;
        abilityName.text=abilityList[index].name;
        description.text=abilityList[index].description;
    }

    public void ChangeAbility()
    {
        ability.SwitchAbility(abilityList[index]);         
        abilityList.RemoveAt(index);
        LevelUpUI.SetActive(false);
        InventoryUI.SetActive(true);
        InventoryMenu.SetActive(false);
        Time.timeScale=1f;
    }

    public void Ignore()
    {
        abilityList.RemoveAt(index);
        LevelUpUI.SetActive(false);
        InventoryUI.SetActive(true);
        InventoryMenu.SetActive(false);
        Time.timeScale=1f;
    }
}
