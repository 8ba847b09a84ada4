/*
 * Keeps one background-music player alive across scene loads and applies a saved on/off sound
 * setting to it. On start and after each scene load, Initialize reads the stored state from
 * csApplication, takes the sound buttons from csGUI, picks the clip by scene name, then calls
 * SoundOn or SoundOff. Those methods play or stop the audio, swap which button shows, and save the
 * state back.
 */
using UnityEngine;

public class csSound : MonoBehaviour {

    /// <summary>
    /// Set by the first instance to wake.
    /// </summary>
    public static csSound _sound;

    /// <summary>
    /// 1 means on; any other value counts as off.
    /// </summary>
    public static int _soundState = 1; 

    public AudioSource _audioSource;

    public AudioClip _audioMenu;
    public AudioClip _audioGame;

    private GameObject _buttonSoundOn;
    private GameObject _buttonSoundOff;

    private void Awake() {
        // A later copy destroys itself so that only the first player survives scene changes.
        if (_sound != null) {
            Destroy(gameObject);
        }
        else {
            DontDestroyOnLoad(gameObject);
            _sound = this;
        }
    }

    private void Start() {
        Initialize(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);       
    }

    
    /// <summary>
    /// Each new scene brings new buttons, so setup runs again.
    /// </summary>
    private void OnLevelWasLoaded(int _level) {
        Initialize(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    public void Initialize(string _level) {
        _soundState = csApplication.GetSoundState();

        if (csGUI._gui) {
            _buttonSoundOn = csGUI._gui._buttonSoundOn;
            _buttonSoundOff = csGUI._gui._buttonSoundOff;
        }

        if (_audioSource) {
            // Scenes that are neither menu nor game keep the previous clip.
            if (_level == csApplication._sceneMenu) {
                _audioSource.clip = _audioMenu;
            }
            else if (_level == csApplication._sceneGame) {
                _audioSource.clip = _audioGame;
            }
        }   

        if (_soundState == 1) {
            SoundOn();
        }
        else {
            SoundOff();
        }  
    }  

    public void SoundOn() {
        if (_audioSource) {
             _audioSource.Play();
        }

        // Both buttons are needed; the one shown matches the current state.
        if (_buttonSoundOn && _buttonSoundOff) {
            _buttonSoundOn.SetActive(true);
            _buttonSoundOff.SetActive(false);
        }

        _soundState = 1;    
        // Saved so the next Initialize restores it.
        csApplication.SetSoundState(_soundState);
    }

    public void SoundOff() {
        if (_audioSource) {
            _audioSource.Stop();
        }

        if (_buttonSoundOn && _buttonSoundOff) {
            _buttonSoundOn.SetActive(false);
            _buttonSoundOff.SetActive(true);
        }

        _soundState = 0;
        csApplication.SetSoundState(_soundState);
    }
}
