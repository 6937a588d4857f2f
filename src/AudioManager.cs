using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Sound files are art and not shipped; the manager tracks which music plays and which effects
/// sound.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    public bool IsAudioManagerReady { get; private set; }
    public Music? CurrentMusic { get; private set; }

    public void startLoadData(Action onLoaded)
    {
        StartCoroutine(LoadData(onLoaded));
    }

    private IEnumerator LoadData(Action onLoaded)
    {
        yield return null;
        IsAudioManagerReady = true;
        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    public void ChangeBGM(Music music, float fadeOutTime, float fadeInTime, bool playOnce)
    {
        CurrentMusic = music;
        Debug.Log("Music: " + music + (playOnce ? " (once)" : " (loop)"));
    }

    public void PlaySoundEffect(Audio audio, bool loop, float volume)
    {
        Debug.Log("Sound: " + audio);
    }
}
