/*
 * Offers public methods that play a single clip, or a clip from a SoundGroup, as sound effects,
 * and logs and does nothing when no SoundManager was injected or set.
 */
using UnityEngine;
using Zenject;

public class SoundAnimationEvent : MonoBehaviour
{
	private SoundManager _soundManager;

    [Inject]
    private void Construct(SoundManager soundManager)
    {
        _soundManager = soundManager;
    }

    /// <summary>
    /// Lets code supply the manager when injection has not run.
    /// </summary>
    public SoundManager SoundManager { set { _soundManager = value; } }

	public void PlaySound(AudioClip clip)
	{
        if(_soundManager == null)
        {
            Debug.Log("Failed to play audio: SoundManager is null");
            return;
        }
		_soundManager.PlaySfx(clip);
	}

	public void PlaySoundGroup(SoundGroup g)
	{
        if (_soundManager == null)
        {
            Debug.Log("Failed to play audio: SoundManager is null");
            return;
        }
		_soundManager.PlaySfx(g.GetClip());
	}
}
