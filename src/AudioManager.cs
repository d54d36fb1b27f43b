/*
 * Exposes the most recently awakened instance through a static field and plays one-shot sound
 * effects on the sfx source.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [Header("Sources")]
    public AudioSource sfxSource;
    public AudioSource uiSource;
    public AudioSource combatSource; // opcional

    private void Awake()
    {
        Instance = this;
    }

    public void PlaySFX(AudioClip clip)
    {
        sfxSource.PlayOneShot(clip);
    }
}
