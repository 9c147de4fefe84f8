/*
 * Plays a click sound through SoundManager when the UI Button on this GameObject is clicked while
 * it is interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace CalvaVan.UI
{
    public class SoundButton : MonoBehaviour, IPointerClickHandler
    {
        private SoundManager _soundManager;

        [SerializeField]
        [SoundFile("click")]
        private AudioClip _audioClip;

        [SerializeField]
        private SoundGroup _soundGroup;

        private UnityEngine.UI.Button _button;

        [Inject]
        private void Construct(SoundManager soundManager)
        {
            _soundManager = soundManager;
        }

        private void Start () 
    	{
    		// Clicks before Start, or on an object without a Button, play nothing because the
    		// check below fails.
    		_button = GetComponent<UnityEngine.UI.Button>();
    	}

    	public void OnPointerClick(PointerEventData eventData)
    	{
    		if(_button && _button.IsInteractable())
    		{
    			// An assigned group takes priority over the single clip.
    			if(_soundGroup != null)
    				_soundManager.PlaySfx(_soundGroup.GetClip());
    			else
    				_soundManager.PlaySfx(_audioClip);
    		}
    	}
    }
}
