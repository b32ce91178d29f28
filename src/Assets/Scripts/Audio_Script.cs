/*
 * Gives each AudioSource on this object its own play method, so other scripts can start a sound
 * through this component without holding the sources themselves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Audio_Script : MonoBehaviour {
    private AudioSource Sound_00, Sound_01, Sound_02, Sound_03, Sound_04;
    private void Start()
    {
        // This object needs at least five AudioSources, taken in component order; with fewer,
        // Start throws an index error.
        AudioSource[] allAudioSources = GetComponents<AudioSource>();

        Sound_00 = allAudioSources[0];
        Sound_01 = allAudioSources[1];
        Sound_02 = allAudioSources[2];
        Sound_03 = allAudioSources[3];
        Sound_04 = allAudioSources[4];
    }
    public void Play_Sound_00_Audio()
    {
        Sound_00.Play();
    }

    public void Play_Sound_01_Audio()
    {
        if (!Sound_01.isPlaying)
        {
            Sound_01.Play();
        }
    }

    public void Play_Sound_02_Audio()
    {
        Sound_02.Play();
    }
    public void Play_Sound_03_Audio()
    {
        Sound_03.Play();
    }

    public void Play_Sound_04_Audio()
    {
        Sound_04.Play();
    }
}
