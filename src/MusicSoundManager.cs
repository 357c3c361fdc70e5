/*
 * Persistent singleton that plays background music from its AudioSource, applying the stored mute
 * and volume at start. The ad listener pauses and resumes it through Play and Pause.
 */
using UnityEngine;

public class MusicSoundManager : MonoBehaviour
{

    public static MusicSoundManager instance;

    [HideInInspector]
    public AudioSource audioSource;
    public bool musicEnabled;

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        audioSource = gameObject.GetComponent<AudioSource>();
    }

    void Start()
    {
        musicEnabled = GameData.GetMusic();
        audioSource.volume = GameData.GetMusicVolume();
        if (!musicEnabled)
        {
            // Disabled music is muted rather than skipped, so the track still plays silently and
            // only the mute flag has to change.
            audioSource.mute = true;
        }
        Play();
    }

    public void Play()
    {
        audioSource.Play();
    }

    public void Pause()
    {
        audioSource.Pause();
    }
}
