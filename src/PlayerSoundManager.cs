/*
 * Per-scene sound source for the player, with stored mute and volume, that switches between three
 * pitches derived from the source's initial pitch. Unlike the other audio managers it is not
 * persistent, and each new Awake overwrites instance.
 */
using UnityEngine;

public class PlayerSoundManager : MonoBehaviour{

    public static PlayerSoundManager instance;

    [HideInInspector]
    public AudioSource audioSource;
    private bool soundEnabled;
    private float lowSoundPitch;
    private float normalSoundPitch;
    private float highSoundPitch;

    private void Awake()
    {
        instance = this;
        audioSource = gameObject.GetComponent<AudioSource>();
    }

    void Start()
    {
        soundEnabled = GameData.GetSound();
        audioSource.volume = GameData.GetSoundVolume();
        if (!soundEnabled)
        {
            audioSource.mute = true;
        }
        // Pitches are offsets of 0.3 either side of the starting pitch, so a pitch of 1.0 gives
        // 0.7, 1.0 and 1.3. An UpdatePitch call made before Start sets the pitch to 0, because
        // these fields are still zero.
        lowSoundPitch = audioSource.pitch - 0.3f;
        normalSoundPitch = audioSource.pitch;
        highSoundPitch = audioSource.pitch + 0.3f;
        UpdatePitchToLow();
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

    public void UpdatePitchToLow()
    {
        audioSource.pitch = lowSoundPitch;
    }

    public void UpdatePitchToNormal()
    {
        audioSource.pitch = normalSoundPitch;
    }

    public void UpdatePitchToFast()
    {
        audioSource.pitch = highSoundPitch;
    }
}
