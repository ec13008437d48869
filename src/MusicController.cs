/*
 * Keeps a single music player alive across scene loads: the first instance claims the static
 * Instance and persists, while later copies destroy themselves. Start sets the sibling AudioSource
 * to loop without auto-play and begins the Menu clip, and PlayClip replaces and restarts the clip.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {

    public static MusicController Instance;

    public AudioClip[] Audio_C;
    //__________________________________________________________________________________
    [Space]
    [Header("__________Menu Music_________")]
    public AudioClip Menu;
    public AudioClip Info_Music;
    //__________________________________________________________________________________  

    public AudioSource Music_Source {get;set;}

    AudioClip _current;
    void Awake() {
        if (Instance == null) {
            Instance = this;
        } else {
            // Returning skips DontDestroyOnLoad, so the duplicate is not kept.
            DestroyImmediate(this.gameObject); //important
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    void Start() {
        Music_Source = GetComponent<AudioSource>();
        Music_Source.playOnAwake = false;
        Music_Source.loop = true;
        _current = Menu;
        PlayClip(_current);
    }

    public void PlayClip (AudioClip a) {
        Music_Source.clip = a;
        Music_Source.Play();
    }

    public void StopClip() {
        Music_Source.Stop();
    }

    public void PauseState(bool b) {
        if (b) {
            // Paused state plays at half volume, and unpausing restores full volume 1.
            Music_Source.volume = 0.5f;
        } else {
            Music_Source.volume = 1;
        }
    }

    //potentially needed functions
    public void MusicTransition() {
    }
}
