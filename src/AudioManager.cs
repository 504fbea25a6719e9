/*
 * Plays the control screen's three clips through one AudioSource, which Awake finds on the object
 * or adds; Instance holds the most recently awakened manager, so the play methods rely on Awake
 * having run.
 */
using UnityEngine;

/// <summary>The control screen's sounds.</summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioClip middleClip;
    public AudioClip turnClip;
    public AudioClip shutterClip;

    private AudioSource source;

    void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
    }

    public void PlayMiddle()
    {
        source.PlayOneShot(middleClip);
    }

    public void PlayTurn()
    {
        source.PlayOneShot(turnClip);
    }

    public void PlayerShutter()
    {
        source.PlayOneShot(shutterClip);
    }
}
