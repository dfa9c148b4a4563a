using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The objects that MainMenuScene holds: the menu and the volume settings.
/// </summary>
public static class MainMenuScene
{
    public static void Build(Host host)
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();

        GameObject menu = host.Panel("MainMenu", canvas, true);
        MainMenu mainMenu = menu.AddComponent<MainMenu>();
        host.Button("Play", menu, argument => mainMenu.PlayGame());
        host.Button("Quit", menu, argument => mainMenu.QuitGame());
        host.Button("Fullscreen", menu, argument => mainMenu.SetFullscreen(argument == "on"));

        GameObject settings = host.Panel("Settings", canvas, true);
        SlidersAudio slidersAudio = settings.AddComponent<SlidersAudio>();
        slidersAudio.MainAudioMixer = host.assets.mixer;
        slidersAudio.MasterVol = host.Slider("Master", settings, slidersAudio.ChangeMasterVolume);
        slidersAudio.MusicVol = host.Slider("Music", settings, slidersAudio.ChangeMusicVolume);
        slidersAudio.SfxVol = host.Slider("Sfx", settings, slidersAudio.ChangeSfxVolume);

        new GameObject("EventSystem").AddComponent<EventSystem>();
    }
}
