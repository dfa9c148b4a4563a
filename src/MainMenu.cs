/*
 * Button handlers for the main menu: load the dungeon or menu scene through Loader, quit the
 * application, and switch fullscreen on or off.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public void PlayGame()
    {
        Loader.Load(Loader.Scene.DungeonScene);
    }
    public void ReturnToMenu()
    {
        Loader.Load(Loader.Scene.MainMenuScene);
    }
    public void QuitGame()
    {
        Debug.Log("QUIT!");
        Application.Quit();
    }


    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
    }
}
