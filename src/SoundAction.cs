/*
 * Plays an optional clip at three lifecycle points, Start, OnEnable and OnDisable, each sent to
 * the SoundManager channel picked in the inspector; Voice is the default channel.
 */
using UnityEngine;
using Zenject;

public class SoundAction : MonoBehaviour
{
    private SoundManager _soundManager;

	[Header("Start")]
	[SerializeField]
	private SoundType _startType = SoundType.Voice;

	[SerializeField]
	private AudioClip _startClip;

	[SerializeField]
	[Header("OnEnable")]
	private SoundType _enableType = SoundType.Voice;

	[SerializeField]
	private AudioClip _enableClip;

	[Header("OnDisable")]
	[SerializeField]
	private SoundType _disableType = SoundType.Voice;

	[SerializeField]
	private AudioClip _disableClip;

    [Inject]
    private void Construct(SoundManager soundManager)
    {
        _soundManager = soundManager;
    }

    private void Start()
	{
		// On first activation Unity calls OnEnable before Start, so the enable clip is requested
		// first.
		PlaySound(_startType, _startClip);
	}

	private void OnEnable()
	{
		PlaySound(_enableType, _enableClip);
	}

	private void OnDisable()
	{
		PlaySound(_disableType, _disableClip);
	}

	private void PlaySound(SoundType type, AudioClip clip)
	{
		// A missing clip means that event stays silent.
		if (clip != null)
		{
			switch (type)
			{
                case SoundType.Sfx:
					_soundManager.PlaySfx(clip);
					break;    
                case SoundType.Voice:
					_soundManager.PlayVoice(clip);
					break;    
                case SoundType.Music:
                    // Music swaps the active music clip directly, without a cross-fade.
                    _soundManager.PlayMusic(clip);
                    break;
			}
		}
	}

	private enum SoundType
	{
		Sfx,
		Voice,
		Music
	}
}
