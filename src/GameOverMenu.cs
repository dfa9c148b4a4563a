/*
 * Sends the player back to the main menu scene through Loader.
 */
using UnityEngine;

public class GameOverMenu : MonoBehaviour
{
    public void ReturnToMenu()
    {
        Loader.Load(Loader.Scene.MainMenuScene);
    }
}
