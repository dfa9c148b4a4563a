using UnityEngine;

/// <summary>
/// Holds the game's clips and plays them: music on one source, sound effects on the other.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource sfxSource;

    public AudioClip background;
    public AudioClip enemyAttack;
    public AudioClip bossDed;
    public AudioClip loadSound;
    public AudioClip playerLevelUpSound;

    public void PlaySFX(AudioClip clip)
    {
        sfxSource.PlayOneShot(clip);
    }

    public void BackgroundMusic()
    {
        musicSource.clip = background;
        musicSource.Play();
    }

    private void Start()
    {
        BackgroundMusic();
    }
}
