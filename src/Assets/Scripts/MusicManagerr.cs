/*
 * Keeps its object across scene loads; PlayMusic skips playback already running, so the track
 * never restarts.
 */
using UnityEngine;

public class MusicManagerr : MonoBehaviour
{
    private void Awake() {
        DontDestroyOnLoad(transform.gameObject);
    }
    public AudioSource _audioSource;
    public void PlayMusic(){
        if(_audioSource.isPlaying) return;
        _audioSource.Play();
    }

    public void StopMusic(){
        _audioSource.Stop();
    }
}
