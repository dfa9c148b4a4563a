/*
 * Coordinates pausing and the game-over screen: it listens for the inventory opening, the game
 * starting and the player's death, and freezes or resumes play by setting Time.timeScale. One
 * isGamePaused flag is shared by the Escape key, the pause menu and the inventory, so each toggle
 * flips whatever state the others left.
 */
using System;
using UnityEngine;

public class GameStateManager : MonoBehaviour
{

    private enum State
    {
        BeginGame,
        Paused,
        InCombat,
        GamePlaying,
        GameOver
    }
    
    private DefensiveStats playerDefensiveStats;
    
    [SerializeField] private GameObject gameOverUI;
    [SerializeField] private GameObject LevelUpUI;
    [SerializeField] private GameObject inventoryUI;
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private GameObject settingsMenu;
    [SerializeField] private GameObject player;
    
    private State state;
    
    private bool isGamePaused = false;

    private void Awake()
    {
        state = State.Paused;
    }

    private void Start()
    {
        // InventoryUI.Instance, BeginGame.Instance and player must all exist by the time Start
        // runs, because each subscription uses them directly. The inventory stays hidden until
        // OnGameStarted shows it.
        InventoryUI.Instance.OnInventoryOpened += InventoryUI_OnInventoryOpened;
        playerDefensiveStats = player.GetComponent<DefensiveStats>();
        playerDefensiveStats.OnDeathStatus += Player_OnDeathStatus;
        BeginGame.Instance.OnGameStarted += BeginGame_OnGameStarted;
        Hide(inventoryUI);
    }

    private void InventoryUI_OnInventoryOpened(object sender, EventArgs e)
    {
        TogglePauseGame();
    }

    private void BeginGame_OnGameStarted(object sender, EventArgs e)
    {
        Show(inventoryUI);
    }

    /// <summary>
    /// On death, every overlay is hidden before the game-over screen shows. The save is then reset
    /// through the object named SaveManager, and time is frozen.
    /// </summary>
    private void Player_OnDeathStatus(object sender, DefensiveStats.OnDeathStatusEventArgs e)
    {
        Hide(inventoryUI);
        Hide(pauseMenu);
        Hide(settingsMenu);
        gameOverUI.SetActive(true);
        GameObject.Find("SaveManager").GetComponent<SaveSerial>().ResetGame();
        Time.timeScale = 0f;
    }

    private void Show(GameObject UI)
    {
        UI.SetActive(true);
    }

    private void Hide(GameObject UI)
    {
        UI.SetActive(false);
    }

    private void Update()
    {
        // Escape is only handled while the game is unpaused, so it can open the pause menu but a
        // second press does not close it.
        if (Input.GetKeyDown(KeyCode.Escape) && !isGamePaused)
        {
            TogglePauseMenu();
        }
        
        switch (state)
        {
            
            case State.GamePlaying:
                break;
        }
    }

    public void TogglePauseMenu()
    {
        TogglePauseGame();
        // The menu follows the flag that was just flipped: starting from unpaused, the game pauses
        // and the menu shows.
        pauseMenu.SetActive(isGamePaused);
    }

    public void TogglePauseGame()
    {
        isGamePaused = !isGamePaused;
        if (isGamePaused)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }
}
