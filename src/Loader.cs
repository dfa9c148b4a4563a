using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by name. The pause and game-over screens that call it leave the game paused, so
/// time runs again first.
/// </summary>
public static class Loader
{
    public enum Scene
    {
        MainMenuScene,
        DungeonScene
    }

    public static void Load(Scene scene)
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(scene.ToString());
    }
}
