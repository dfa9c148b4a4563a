/*
 * Checks the main menu, pause and game-over screens, the audio sliders and the scene transition.
 * Each test sends the host clicks, key presses, slides and waits, then reads scene names,
 * Time.timeScale, the save file, the mixer or an Animator. Tests that need the main menu start
 * with Play.Start; the others start with Play.Begin.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheMainMenuSetsFullscreenPlaysAndQuits()
    {
        Host host = Play.Start();
        host.Run("click Fullscreen on");
        Assert.True(Screen.fullScreen);
        host.Run("click Play");
        Assert.Equal("DungeonScene", SceneManager.GetActiveScene().name);

        // A fresh Play.Start is needed, since the first host has left the menu for the dungeon.
        host = Play.Start();
        host.Run("click Quit");
        Assert.True(host.Quit);
    }

    [Fact]
    public void EscapePausesResumeGoesOnAndMainMenuLeaves()
    {
        Host host = Play.Begin();
        Assert.Contains("PauseMenu", host.Run("press Escape"));
        Assert.Equal(0, Time.timeScale);
        host.Run("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameObject.Find("PauseMenu"));

        host.Run("press Escape");
        host.Run("click MainMenu");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        // Leaving through the pause menu's MainMenu button sets time back to 1.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void DeathShowsGameOverStopsTimeDeletesTheSaveAndMenuLeaves()
    {
        Host host = Play.Begin();
        // KeypadDivide writes gamesave.dat in persistentDataPath. The loop below then waits in a
        // regular room, 20 at a time for at most 100 rounds, until the player is gone.
        host.Run("press KeypadDivide");
        string save = Path.Combine(Application.persistentDataPath, "gamesave.dat");
        Assert.True(File.Exists(save));
        Play.GoTo(host, Play.Room(RoomType.Regular));
        for (int i = 0; i < 100 && Play.Player != null; i++)
        {
            host.Run("wait 20");
        }

        Assert.Null(Play.Player);
        Assert.True(GameObject.Find("GameOver"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(File.Exists(save));
        host.Run("click Menu");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClipsPlayOnEventsAndTheSlidersSetTheMixer()
    {
        Host host = Play.Start();
        host.Run("slide Master -20");
        host.Run("slide Music -10");
        host.Run("slide Sfx -5");
        AudioMixer mixer = host.assets.mixer;
        mixer.GetFloat("ExpMaster", out float master);
        mixer.GetFloat("ExpMusic", out float music);
        mixer.GetFloat("ExpSFX", out float sfx);
        // Each slider value reaches its exposed mixer parameter unchanged: -20 gives -20.
        Assert.Equal((-20f, -10f, -5f), (master, music, sfx));

        host.Run("click Play");
        host.Run("click Weapon 1");
        host.Run("click Start");
        host.Run("wait 20");
        host.Run("press Mouse0");
        AudioManager audio = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManager>();
        Assert.Equal(host.assets.background, ((AudioSource)audio.Get("musicSource")).clip);
        Assert.Equal(host.assets.swing, ((AudioSource)audio.Get("sfxSource")).playedClips.Last());
    }

    [Fact]
    public void F10SetsTheTransitionTriggerAndASecondLaterResetsIt()
    {
        Host host = Play.Begin();
        Animator transition = GameObject.Find("Transition").GetComponent<Animator>();
        host.Run("press F10");
        // The trigger must still be set after waiting 45 and be gone after 55 in all.
        Assert.True(transition.IsTriggerSet("Start"));
        host.Run("wait 45");
        Assert.True(transition.IsTriggerSet("Start"));
        host.Run("wait 10");
        Assert.False(transition.IsTriggerSet("Start"));
    }
}
