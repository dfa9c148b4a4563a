/*
 * Copies each slider value unchanged into an exposed AudioMixer parameter. SetFloat returns false
 * and changes nothing if MainAudioMixer exposes no parameter of that name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SlidersAudio : MonoBehaviour
{
    public Slider MasterVol;
    public Slider MusicVol;
    public Slider SfxVol;
    public AudioMixer MainAudioMixer;

    public void ChangeMasterVolume()
    {
        MainAudioMixer.SetFloat("ExpMaster", MasterVol.value);
    }
    public void ChangeMusicVolume()
    {
        MainAudioMixer.SetFloat("ExpMusic", MusicVol.value);
    }
    public void ChangeSfxVolume()
    {
        MainAudioMixer.SetFloat("ExpSFX", SfxVol.value);
    }
}
