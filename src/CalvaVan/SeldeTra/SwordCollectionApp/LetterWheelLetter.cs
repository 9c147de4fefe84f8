/*
 * Fades each wheel letter between the highlight and lowlight colours by how far its world z
 * rotation is from upright. It swaps to the highlight material only when the letter is nearly at
 * the top.
 */
using TMPro;
using UnityEngine;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
	public class LetterWheelLetter : MonoBehaviour
	{
		[SerializeField] private TMP_Text _text;
		[SerializeField] private Material _highlightMaterial;
		[SerializeField] private Material _lowlightMaterial;
		[SerializeField] private Color _highlightColor;
		[SerializeField] private Color _lowlightColor;
		[SerializeField] private float _distance;

		private RectTransform _rectTransform;

		public TMP_Text Text
		{
			get { return _text; }
		}

		private void Awake()
		{
			_rectTransform = transform as RectTransform;
		}

		private void Update()
		{
			// With _distance 60, a letter 30 degrees off gives a ratio of 0.5, so its colour is
			// halfway between the two. Color.Lerp clamps ratios above 1.
			float ratio = Mathf.Abs(Mathf.DeltaAngle(_rectTransform.rotation.eulerAngles.z, 0) / _distance);
			_text.color = Color.Lerp(_highlightColor, _lowlightColor, ratio);
			// A ratio below 0.1 means within 6 degrees when _distance is 60.
			_text.fontMaterial = ratio < 0.1f ? _highlightMaterial : _lowlightMaterial;
		}
	}
}
