/*
 * Owns all game audio: two alternating music sources for cross-fades, one voice source and one
 * sound-effect source, each on a child object routed to its mixer group and created in Start.
 * Three flags for video, content and voice lower the music, in that order of priority, and
 * MuffleMusic reapplies whichever applies when one changes. Playing a voice sets its flag and
 * schedules clearing it after the clip ends. Per-channel mute choices are stored in PlayerPrefs as
 * 1 or 0 and restored at startup; most methods index the sources, so Start must run first.
 */
using DG.Tweening;
using Temple;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    private const string MutedMusicKey = "MutedMusic";
    private const string MutedVoiceKey = "MutedVoice";
    private const string MutedSfxKey = "MutedSfx";

    [SerializeField]
    private AudioMixerGroup _musicAudioMixerGroup, _voiceAudioMixerGroup, _sfxAudioMixerGroup;

    private AudioSource[] _musicSources;
    private AudioSource _sfxSource;
    private AudioSource _voiceSource;
    /// <summary>
    /// Index of the music source in use; CrossFadeMusic flips it between 0 and 1.
    /// </summary>
    private int _activeMusicIndex;

    [SerializeField]
    private float _videoMuffleVolume;

    private bool _videoIsPlaying;
    public bool VideoIsPlaying
    {
        get { return _videoIsPlaying; }
        set
        {
            // Only a real change reaches MuffleMusic, so setting the same value again starts no
            // extra fade.
            if (_videoIsPlaying == value)
            {
                return;
            }

            _videoIsPlaying = value;
            MuffleMusic();

            // Starting a video silences a voice line in progress; the next PlayVoice sets the
            // volume back to 1.
            if (value && VoiceIsPlaying)
            {
                _voiceSource.volume = 0;
            }
        }
    }

    [SerializeField]
    private float _contentMuffleVolume;

    private bool _contentIsPlaying;
    public bool ContentIsPlaying
    {
        get { return _contentIsPlaying; }
        set
        {
            _contentIsPlaying = value;
            MuffleMusic();
        }
    }

    [SerializeField]
    private float _voiceMuffleVolume = 0.2f;

    private bool _voiceIsPlaying;
    public bool VoiceIsPlaying
    {
        get { return _voiceIsPlaying; }
        set
        {
            _voiceIsPlaying = value;
            MuffleMusic();
        }
    }

    /// <summary>
    /// Keys that were never set read as 0, so each channel starts unmuted.
    /// </summary>
    public bool MutedMusic => PlayerPrefs.GetInt(MutedMusicKey) == 1;

    public bool MutedVoice => PlayerPrefs.GetInt(MutedVoiceKey) == 1;

    public bool MutedSfx => PlayerPrefs.GetInt(MutedSfxKey) == 1;

    private void Start()
    {
        GenerateSources();
        // The sources must exist before the saved mute states are applied to them.
        ApplySavedChanges();
    }

    private void MuffleMusic()
    {
        var source = _musicSources[_activeMusicIndex];

        // Video outranks content, and content outranks voice, whichever flags are set.
        if (VideoIsPlaying)
        {
            StartCoroutine(AudioExt.FadeVolume(_videoMuffleVolume, 0f, source));
        }
        else if (ContentIsPlaying)
        {
            StartCoroutine(AudioExt.FadeVolume(_contentMuffleVolume, 0f, source));
        }
        else if (VoiceIsPlaying)
        {
            StartCoroutine(AudioExt.FadeVolume(_voiceMuffleVolume, 0f, source));
        }
        else if (source.volume != 1f)
        {
            StartCoroutine(AudioExt.FadeVolume(1f, 0f, source));
        }
    }

    public void CrossFadeMusic(AudioClip clip, bool loop, float duration = 2f)
    {
        // Asking for the clip that is already active does nothing, so a scene that reuses its
        // music keeps it playing without a restart.
        if (_musicSources[_activeMusicIndex] == null || _musicSources[_activeMusicIndex].clip == clip)
        {
            return;
        }

        // Fades the current source to 0, then switches to the other source and fades the new clip
        // in from 0 to 1, or to the current muffle's volume, over duration seconds (2 by default).
        StartCoroutine(AudioExt.FadeVolume(0f, duration, _musicSources[_activeMusicIndex]));

        // With two sources the index alternates: from 0 it becomes (0 + 1) % 2 = 1, and from 1 it
        // goes back to 0.
        _activeMusicIndex = (_activeMusicIndex + 1) % _musicSources.Length;
        _musicSources[_activeMusicIndex].loop = loop;
        DoPlayClip(_musicSources[_activeMusicIndex], clip);
        _musicSources[_activeMusicIndex].volume = 0f;
        // The muffles in MuffleMusic's order of priority.
        var volume = VideoIsPlaying ? _videoMuffleVolume : ContentIsPlaying ? _contentMuffleVolume : VoiceIsPlaying ? _voiceMuffleVolume : 1f;
        StartCoroutine(AudioExt.FadeVolume(volume, duration, _musicSources[_activeMusicIndex])); 

    }

    public void PlayMusic(AudioClip clip)
    {
        // Swaps the clip on the active source at its current volume with no fade; DoPlayClip
        // leaves a clip that is already assigned alone.
        DoPlayClip(_musicSources[_activeMusicIndex], clip);
    }

    public void PlayVoice(string resourcesName)
    {
        // Looks in a Sounds folder under Resources, so the name "intro" loads Sounds/intro.
        var clip = Resources.Load<AudioClip>(string.Format("Sounds/{0}", resourcesName));

        if (clip)
        {
            PlayVoice(clip);
        }
        else
        {
            Debug.LogFormat("Could not find sound in resources: {0}", resourcesName);
        }
    }

    public void PlayVoice(AudioClip clip)
    {
        if (_voiceSource == null)
        {
            Debug.LogWarning("Nou AudioSource found for the voice");
            return;
        }

        // Frees the previous streaming voice clip's data before another clip plays.
        if (_voiceSource.clip != null && !_voiceSource.clip.preloadAudioData)
        {
            _voiceSource.clip.UnloadAudioData();
        }

        // Handle streaming clips
        if (!clip.preloadAudioData)
        {
            // A streaming clip that fails to load is not played and leaves the voice flag
            // unchanged.
            if (clip.LoadAudioData())
            {
                DoPlayClip(_voiceSource, clip, true);
                VoiceIsPlaying = true;
                // Cancelling the earlier delayed call by its id stops a previous, shorter clip
                // from clearing the flag while this one plays; for a 3-second clip, the flag
                // clears after 3.1 seconds.
                DOTween.Kill(StopVoiceKey);
                DOVirtual.DelayedCall(clip.length + 0.1f, StopVoiceMuffle).SetId(StopVoiceKey);
            }
        }
        else
        {
            DoPlayClip(_voiceSource, clip, true);
            VoiceIsPlaying = true;
            DOTween.Kill(StopVoiceKey);
            DOVirtual.DelayedCall(clip.length + 0.1f, StopVoiceMuffle).SetId(StopVoiceKey);
        }

        // Runs even when loading failed, and undoes the zero volume set when a video started.
        _voiceSource.volume = 1f;
    }

	public void StopVoiceMuffle()
	{
        DOTween.Kill(StopVoiceKey);
        VoiceIsPlaying = false;
	}

    private const string StopVoiceKey = "StopVoice";

    public void PlaySfx(AudioClip sfxClip, float volumeScale = 1)
    {
        if (_sfxSource == null)
        {
            Debug.LogWarning("Nou AudioSource found for the sfx");
            return;
        }

        // An empty sound group gives no clip; nothing plays.
        if (sfxClip == null)
        {
            return;
        }
        
        if (!sfxClip.preloadAudioData)
        {
            if (_sfxSource.clip != null)
            {
                // If the last clip was the same clip, restart it.
                if (sfxClip == _sfxSource.clip && !_sfxSource.isPlaying)
                {
                    _sfxSource.Play();
                    return;
                }

                // Prevent more than one streaming clip from being loaded at a time.
                if (!_sfxSource.clip.preloadAudioData)
                {
                    _sfxSource.clip.UnloadAudioData();
                }
            }

            // A streaming clip replaces the source's clip, which cuts off any streaming effect
            // still playing; volumeScale is not used on this path.
            if (sfxClip.LoadAudioData())
            {
                DoPlayClip(_sfxSource, sfxClip, true);
            }
        }
        // preloaded clips work better one shot, to allow overlapping.
        else
        {
            _sfxSource.PlayOneShot(sfxClip, volumeScale);
        }
    }

    private void DoPlayClip(AudioSource audioSource, AudioClip audioClip, bool allowSameClip = false)
    {
        // Without allowSameClip, a clip already on the source is left as it is rather than
        // restarted; voice and streaming effects pass true so they restart.
        if (!allowSameClip)
        {
            if (audioClip == audioSource.clip)
            {
                return;
            }
        }

        // Stopping first and playing only a non-null clip means a null clip just stops the source.
        audioSource.Stop();
        audioSource.clip = audioClip;

        if (audioSource.clip != null)
        {
            audioSource.Play();
        }
    }

    private void GenerateSources()
    {
        // Exactly two music sources, which the modulo alternation in CrossFadeMusic relies on.
        _musicSources = new AudioSource[2];

        for (var i = 0; i < _musicSources.Length; i++)
        {
            _musicSources[i] = CreateAudioSource(_musicAudioMixerGroup);
            _musicSources[i].loop = true;
        }

        _sfxSource = CreateAudioSource(_sfxAudioMixerGroup);
        _voiceSource = CreateAudioSource(_voiceAudioMixerGroup);
    }

    private AudioSource CreateAudioSource(AudioMixerGroup audioMixerGroup)
    {
        var go = new GameObject(audioMixerGroup.name);
        go.transform.SetParent(transform);
        var audioSource = go.AddComponent<AudioSource>();
        audioSource.outputAudioMixerGroup = audioMixerGroup;
        audioSource.playOnAwake = false;
        return audioSource;
    }

    private void ApplySavedChanges()
    {
        // Each Mute call also writes its value back to PlayerPrefs, so the stored and applied
        // states stay equal.
        MuteMusic(PlayerPrefs.GetInt(MutedMusicKey, 0) == 1);
        MuteSfx(PlayerPrefs.GetInt(MutedSfxKey, 0) == 1);
        MuteVoice(PlayerPrefs.GetInt(MutedVoiceKey, 0) == 1);
    }

    public void MuteMusic(bool value)
    {
        for (var i = 0; i < _musicSources.Length; i++)
        {
            // Both music sources are muted, so a later cross-fade cannot bring the sound back.
            _musicSources[i].mute = value;
        }

        PlayerPrefs.SetInt(MutedMusicKey, value ? 1 : 0);
    }

    public void MuteSfx(bool value)
    {
        _sfxSource.mute = value;
        PlayerPrefs.SetInt(MutedSfxKey, value ? 1 : 0);
    }

    public void MuteVoice(bool value)
    {
        _voiceSource.mute = value;
        PlayerPrefs.SetInt(MutedVoiceKey, value ? 1 : 0);
    }
}
