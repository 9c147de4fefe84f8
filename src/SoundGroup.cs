/*
 * An asset that holds a set of clips and hands out one per call, either cycling in order or
 * picking at random; an empty set yields null.
 */
using UnityEngine;

[CreateAssetMenu]
public class SoundGroup : ScriptableObject
{
	[SerializeField]
	private AudioClip[] _clips;

	/// <summary>
	/// Not serialized, so the cycle position lives only in memory.
	/// </summary>
	private int _playIndex;

	[SerializeField]
	private PlayStyle _playStyle = PlayStyle.Random;

	public AudioClip GetClip()
	{
		if (_clips.Length == 0)
        {
            return null;
        }
		return _playStyle == PlayStyle.Linear ? GetLinearClip() : GetRandomClip();
	}

	private AudioClip GetLinearClip()
	{

		if (_clips[_playIndex] == null)
		{
			Debug.LogErrorFormat("index {0} of the clips in {1} is null and cannot play", _playIndex, name);
			// Moves past the missing entry, so the next call plays the clip after it.
			_playIndex = (int)Mathf.Repeat(_playIndex + 1, _clips.Length);
			return null;
		}

		var clip = _clips[_playIndex];

		// Wraps around: with three clips, index 2 advances to Mathf.Repeat(3, 3), which is 0.
		_playIndex = (int)Mathf.Repeat(_playIndex + 1, _clips.Length);

		return clip;
	}

	private AudioClip GetRandomClip()
	{
        return _clips.PickElement();
	}
}
