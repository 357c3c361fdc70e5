/*
 * Persistent singleton that plays one-shot effect clips at the main camera through
 * AudioSource.PlayClipAtPoint, gated by the stored sound setting. Only its own AudioSource gets
 * the stored volume; the clips play through temporary sources that PlayClipAtPoint creates.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioClip clipButton;
    public AudioClip clipCrash;
    public AudioClip clipKickBall;
    public AudioClip clipFireBall;
    public AudioClip clipExplosion;

    [HideInInspector]
    public AudioSource audioSource;
    public bool soundEnabled;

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
        // soundEnabled is read once here, so later changes to the stored setting take effect only
        // if the field is set directly.
        soundEnabled = GameData.GetSound();
        audioSource.volume = GameData.GetSoundVolume();
    }

    public void PlayClipButton()
    {
        PlayClip(clipButton);
    }

    public void PlayClipCrash()
    {
        PlayClip(clipCrash);
    }

    public void PlayClipKickBall()
    {
        PlayClip(clipKickBall);
    }

    public void PlayClipFireBall()
    {
        PlayClip(clipFireBall);
    }

    public void PlayClipExplosion()
    {
        PlayClip(clipExplosion);
    }

    private void PlayClip(AudioClip clip)
    {
        if (soundEnabled)
        {
            if (clip != null)
            {
                // Needs a camera tagged MainCamera, because Camera.main is null without one; a
                // null clip is skipped above.
                AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position);
            }
        }
    }
}
