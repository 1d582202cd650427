/*
 * Persistent singleton that loops the birds sound through AudioManager while any registered
 * PlayBirdsSound is visible, and fades it out once none are visible.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class BirdsAudioManager: MonoBehaviour
{
    public static BirdsAudioManager instance = null;
    public List<PlayBirdsSound> birds;
    public SoundType sound;

    private AudioSource _audioSource;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        // The list is reset here; each PlayBirdsSound adds itself in its own Start.
        instance.birds = new List<PlayBirdsSound>();
        _audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        var count = instance.birds.Count(b => b.isVisible);
        if (count > 0 && !_audioSource.isPlaying)
        {
           AudioManager.instance.PlaySound(sound, AudioManager.instance.birdsSource, true);
        }
        // The volume == 1f test keeps a new fade from starting every frame while a fade is
        // running. PlaySound sets the volume back to 1.
        if (count == 0 && _audioSource.isPlaying && _audioSource.volume == 1f)
        {

            StartCoroutine(AudioManager.instance.FadeOut(AudioManager.instance.birdsSource));
        }

    }
}
