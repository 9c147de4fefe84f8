/*
 * Starts its scene's music by cross-fading SoundManager to the clip in Awake, and, when the flag
 * is set, fades the music out on destroy.
 */
using UnityEngine;
using Zenject;

public class MusicPlayer : MonoBehaviour
{
	[SerializeField]
	private AudioClip _music;

    private SoundManager _soundManager;

    [SerializeField]
    private bool _killMusicOnAppExit = true;

    [SerializeField]
    private bool _loop = true;

    [Inject]
    private void Construct(SoundManager soundManager)
    {
        _soundManager = soundManager;
    }

    private void Awake()
	{
        _soundManager.CrossFadeMusic(_music, _loop);
	}

    private void OnDestroy()
    {
        if (_killMusicOnAppExit)
        {
            // A null clip leaves the new source stopped, so the old music fades to silence.
            _soundManager.CrossFadeMusic(null, true);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "MusicPlayer Icon.png", false);
    }
}
