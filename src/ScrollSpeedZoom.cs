/*
 * Scales _scaleContent by a curve of the ScrollRect's current speed each time the scroll value
 * changes. It also prints the speed and scale on screen.
 */
using CalvaVan.SeldeTra.SwordCollectionApp;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollSpeedZoom : MonoBehaviour
{
	[SerializeField] private AnimationCurve _zoomCurve;
	[SerializeField] private RectTransform _scaleContent;

	private ScrollRect _scroll;

	private void Awake()
	{
		_scroll = GetComponent<ScrollRect>();
	}

	private void OnEnable()
	{
		// Awake runs before OnEnable, so _scroll is set by the time the listener is added.
		_scroll.onValueChanged.AddListener(HandleScroll);
	}

	private void HandleScroll(Vector2 arg0)
	{
		float scale = _zoomCurve.Evaluate(_scroll.velocity.magnitude);
		_scaleContent.localScale = new Vector3(scale, scale, 1f);
	}

	private void OnDisable()
	{
		_scroll.onValueChanged.RemoveListener(HandleScroll);
	}

	private void OnGUI()
	{
		GUILayout.Label(_scroll.velocity.magnitude+"\n"+_zoomCurve.Evaluate(_scroll.velocity.magnitude));
	}
}
