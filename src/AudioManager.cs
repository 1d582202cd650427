/*
 * Singleton that plays background music and sound effects through mixer groups, and keeps the
 * sound and music switches in PlayerPrefs. Awake keeps one persistent instance and registers the
 * birds source for pausing. Start applies the saved switches to the master mixer, then loops the
 * first background track. PlaySound reuses or adds an AudioSource on the emitter and records the
 * sources it adds. PauseAllSounds and ResumeAllSounds act on the recorded sources, and while
 * sounds are paused PlaySound returns null.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Pairs a SoundType with its clip; the sounds array is filled in the inspector.
    /// </summary>
    [System.Serializable]
    public class AudioClipItem
    {
        public SoundType soundType;
        public AudioClip clip;
    }

    public static AudioManager instance = null;

    /// <summary>
    /// Each of these names is both a mixer exposed parameter and a PlayerPrefs key.
    /// </summary>
    private const string MusicVolume = "MusicVolume";
    private const string SoundVolume = "SoundVolume";

    public AudioMixerGroup musicMixer;
    public AudioMixerGroup soundMixer;
    public AudioMixer masterMixer;

    public AudioClip[] backgroundMusics;
    public AudioClipItem[] sounds;

    public AudioSource musicSource;
    public GameObject birdsSource;
    /// <summary>
    /// Holds the birds source plus every source PlaySound adds. A source that was already on an
    /// emitter is not added, so PauseAllSounds does not reach it.
    /// </summary>
    private List<AudioSource> _audioSources;
    private List<AudioSource> _pausedSources;
    public bool IsSoundsPaused;

    private void Awake()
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

        _audioSources = new List<AudioSource>();
        _audioSources.Add(birdsSource.GetComponent<AudioSource>());
    }

    void Start()
    {
        TurnSound(IsSoundOn);
        TurnMusic(IsMusicOn);
        PlayMusic();
    }

    private AudioClip FindAudioClipByType(SoundType sound)
    {
        // First throws InvalidOperationException when sounds has no entry for the requested type.
        return sounds.First(s => s.soundType == sound).clip;
    }

    public AudioSource PlaySound(SoundType sound, GameObject emitter, bool loop = false)
    {
        // Callers get null while sounds are paused; StopSound(AudioSource) accepts that null.
        if (IsSoundsPaused)
        {
            return null;
        }
        Debug.Log("play sound" + sound.ToString());
        var source = emitter.GetComponent<AudioSource>();
        if (source == null)
        {
            source = emitter.AddComponent<AudioSource>();
            _audioSources.Add(source);
        }
        source.playOnAwake = false;
        source.outputAudioMixerGroup = soundMixer;
        source.clip = FindAudioClipByType(sound);
        source.loop = loop;
        // Resets the volume that FadeOut leaves at or below zero. BirdsAudioManager also checks
        // for exactly 1 to decide whether to fade.
        source.volume = 1f;
        source.Play();

        return source;
    }

    public AudioSource PlaySound(SoundType sound)
    {
        return PlaySound(sound, gameObject);
    }

    public void StopSound(AudioSource source)
    {
        if (source != null)
        {
            source.Stop();
        }
    }

    public void StopSound(GameObject emitter)
    {
        var source = emitter.GetComponent<AudioSource>();
        if (source != null)
        {
            source.Stop();
        }
    }

    public void PlayMusic()
    {
        musicSource.outputAudioMixerGroup = musicMixer;
        musicSource.clip = backgroundMusics[0];
        musicSource.loop = true;
        musicSource.Play();
    }

    public void TurnSound(bool isOn)
    {
        // 0 dB is full level and -80 dB is effectively silent. Music uses -10 dB when on, so it
        // sits under the effects.
        masterMixer.SetFloat(SoundVolume, isOn ? 0 : -80);
        PlayerPrefs.SetInt(SoundVolume, isOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void TurnMusic(bool isOn)
    {
        masterMixer.SetFloat(MusicVolume, isOn ? -10 : -80);
        PlayerPrefs.SetInt(MusicVolume, isOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    public bool IsSoundOn
    {
        get
        {
            // The first read writes an "on" default through TurnSound, so this getter can change
            // the mixer and PlayerPrefs.
            if (!PlayerPrefs.HasKey(SoundVolume))
            {
                TurnSound(true);
            }
            return PlayerPrefs.GetInt(SoundVolume) == 1;
        }
    }

    public bool IsMusicOn
    {
        get
        {
            if (!PlayerPrefs.HasKey(MusicVolume))
            {
                TurnMusic(true);
            }
            return PlayerPrefs.GetInt(MusicVolume) == 1;
        }
    }

    public void PauseAllSounds()
    {
        IsSoundsPaused = true;
        // Only sources that are playing are recorded, so ResumeAllSounds restarts just those and
        // leaves stopped ones silent.
        _pausedSources = new List<AudioSource>();
        foreach (var source in _audioSources)
        {
            if (source != null && source.isPlaying)
            {
                source.Pause();
                _pausedSources.Add(source);
            }
        }
    }

    public void ResumeAllSounds()
    {
        IsSoundsPaused = false;
        // Guards against a resume that comes before any pause.
        if (_pausedSources == null)
        {
            return;
        }

        foreach (var source in _pausedSources)
        {
            if (source != null)
            {
                source.Play();
            }
        }
    }

    /// <summary>
    /// Run as a coroutine. It lowers the volume from 1 toward 0 by Time.deltaTime each frame, about
    /// one second in all, then stops the source. It does not restore the volume.
    /// </summary>
    public IEnumerator FadeOut(GameObject emitter)
    {
        var source = emitter.GetComponent<AudioSource>();
        if (source != null)
        {
            var t = 1f;
            while (t > 0f)
            {
                t -= Time.deltaTime;
                source.volume = t;
                yield return null;

            }
            source.Stop();
        }

    }


}
