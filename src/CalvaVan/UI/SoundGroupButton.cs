/*
 * Plays a clip from a SoundGroup through SoundManager when its interactable Button is clicked;
 * with no group assigned, clicks stay silent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace CalvaVan.UI
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class SoundGroupButton : MonoBehaviour, IPointerClickHandler
    {
        private SoundManager _soundManager;

        [SerializeField]
        private UnityEngine.UI.Button _button;

        [SerializeField]
        private SoundGroup _soundGroup;

        [Inject]
        private void Construct(SoundManager soundManager)
        {
            _soundManager = soundManager;
        }

        private void Start () 
    	{
    		// The inspector reference wins; otherwise the Button on this object, guaranteed by
    		// RequireComponent, is used.
    		if (_button == null)
    			_button = GetComponent<UnityEngine.UI.Button>();
    	}

    	public void OnPointerClick(PointerEventData eventData)
    	{
    		if(_button && _button.IsInteractable() && _soundGroup != null)
    				_soundManager.PlaySfx(_soundGroup.GetClip());
    	}
    }
}
