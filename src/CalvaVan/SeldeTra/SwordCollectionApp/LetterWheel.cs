/*
 * Drives a rotatable A–Z dial. Letters are laid around a circle under _parent, and the user spins
 * the dial by dragging horizontally. On release it coasts a little, steps back to the nearest
 * letter that starts an owned sword's name, snaps there and raises LetterWasSelected with that
 * letter. A z rotation of index × 360/26 puts that letter at the top, and every angle read or
 * write here uses that mapping. While fewer than two distinct initials are owned, dragging does
 * nothing, and tweens use this object as their id so a new drag can kill them.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using Zenject;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
	public class LetterWheel : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
	{
		public event Action<char> LetterWasSelected = delegate {  };

		[SerializeField] private float _rotateSpeed = 0.5f;
		[FormerlySerializedAs("_fadeOut")] [SerializeField] private float _overshoot = 2.5f;
		
		[SerializeField] private LetterWheelLetter _letterPrefab;
		[SerializeField] private float _radius;
		[SerializeField] private RectTransform _parent;
		private char[] _allLetters;
		/// <summary>
		/// Starts empty so the guards keep the wheel inert until UpdateSwords fills it.
		/// </summary>
		private char[] _validLetters = new char[0];
		
		private bool _isDragging;
		private float _delta;
		private float _velocity;
		private Canvas _canvas;
		private LetterWheelLetter[] _letters;
		private float _rotationPerLetter = 30;
		private SwordAppController _swordAppController;

		public char[] AllLetters
		{
			get { return _allLetters; }
		}

		[Inject]
		private void Construct(SwordAppController swordAppController)
		{
			_swordAppController = swordAppController;
		}

		private void Awake()
		{
			_allLetters = new char[26];
			int i = 0;
			for (char j = 'A'; j <= 'Z'; j++)
			{
				_allLetters[i] = j;
				i++;
			}

			// 360 / 26 ≈ 13.85 degrees between neighbouring letters.
			_rotationPerLetter = 360f / _allLetters.Length;
		}

		private void Start()
		{
			_canvas = GetComponentInParent<Canvas>();
			SpawnLetters();
			// Must follow SpawnLetters, because UpdateSwords walks the _letters array that
			// SpawnLetters creates.
			UpdateSwords();
		}

		private void LateUpdate()
		{
			if (_validLetters.Length <= 1)
				return;
			
			if (_isDragging)
			{
				float deltaTime = Time.unscaledDeltaTime;
				// Smooths the per-frame drag into degrees per second; e.g. 4 degrees in a 1/60 s
				// frame feeds 240 into the lerp at weight 8/60. Negated like the turn in OnDrag, so
				// the velocity has the sign of the wheel's own rotation.
				_velocity = Mathf.Lerp(_velocity, -_delta / deltaTime, deltaTime * 8f);
				// Cleared so that a frame with no drag event feeds zero into the lerp, letting the
				// velocity decay while the pointer is held still.
				_delta = 0f;
			}
		}

		private void UpdateSwords()
		{
			// Distinct first characters of owned sword names; these are the only letters the wheel
			// will settle on.
			_validLetters = _swordAppController.GetOwnedSwords().Select(s => s.Name[0]).Distinct().ToArray();
			for (int i = 0; i < _letters.Length; i++)
			{
				// A disabled letter gets no Update, so only valid letters get the distance-based
				// highlight.
				_letters[i].enabled = _validLetters.Contains(_allLetters[i]);
			}
		}

		public void FocusOnLetter(char letter)
		{
			int index = Array.IndexOf(_allLetters, letter);
			if (index < 0)
				return;
			
			// Positive z of index steps brings that letter to the top; for example 'C' (index 2)
			// turns the wheel to about 27.7 degrees.
			_parent.DOLocalRotate(new Vector3(0, 0, index * _rotationPerLetter), 1.5f).SetEase(Ease.OutBack).SetId(this);
		}

		public char GetLetterFromRotation()
		{
			float angle = Mathf.Repeat(_parent.localEulerAngles.z, 360);
			return GetLetterFromRotation(angle);
		}

		public char GetLetterFromRotation(float angle)
		{
			// For example, angle 20 / 13.85 ≈ 1.44 rounds to 1, which is 'B'.
			int index = Mathf.RoundToInt(angle / _rotationPerLetter);
			return _allLetters.ElementAtCycled(index);
		}

		public Vector3 GetSnappedRotation(Vector3 rotation)
		{
			// Keeps whole turns: z 370 is 26.72 steps, which rounds to 27, giving about 373.8.
			rotation.z = Mathf.RoundToInt(rotation.z / _rotationPerLetter) * _rotationPerLetter;
			return rotation;
		}

		private void SpawnLetters()
		{
			_parent.DestroyAllChildren();
			_letters = new LetterWheelLetter[_allLetters.Length];
			for (int i = 0; i < _allLetters.Length; i++)
			{
				var letter = Instantiate(_letterPrefab);
				_letters[i] = letter;
				letter.Text.text = _allLetters[i].ToString();
				letter.name = "Letter" + _allLetters[i];
				// Starts disabled; UpdateSwords enables only the letters that are owned initials.
				letter.enabled = false;
				
				var angle = _rotationPerLetter * i;
				letter.transform.SetParent(_parent, false);
				letter.transform.eulerAngles = new Vector3(0, 0, -angle);
				// Letter i sits clockwise from the top at i steps (sin gives x, cos gives y) and
				// is turned by −angle so its top faces outward.
				letter.transform.localPosition = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad) * _radius, Mathf.Cos(angle * Mathf.Deg2Rad) * _radius, 0);
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (_validLetters.Length <= 1)
				return;
			
			// Passing false stops a focus or snap tween where it is, without jumping to its end.
			DOTween.Kill(this, false);
			_isDragging = true;
			_velocity = 0;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (_validLetters.Length <= 1)
				return;
			
			_isDragging = false;
			Vector3 targetRotation = _parent.localEulerAngles;
			// Coasting distance: a velocity of −240 degrees per second, a 1/60 s frame and an
			// overshoot of 2.5 give −10 degrees.
			float val = _velocity * Time.unscaledDeltaTime * _overshoot;
			targetRotation.z = SelectNextValidLetter(targetRotation.z + val, _velocity);
			_parent.DOLocalRotate(GetSnappedRotation(targetRotation), 0.8f).SetEase(Ease.OutQuint).OnComplete(() =>
			{
				// The letter is read from the angle the wheel actually finished at.
				LetterWasSelected(GetLetterFromRotation());
			}).SetId(this);
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (_validLetters.Length <= 1)
				return;
			
			// Dividing by the canvas scale makes the same drag turn the wheel equally at any
			// resolution. The turn is negated so that dragging right rotates clockwise.
			_delta = eventData.delta.x / _canvas.scaleFactor * _rotateSpeed;
			_parent.Rotate(0, 0, -_delta);
		}

		private float SelectNextValidLetter(float startAngle, float direction)
		{
			char letter = GetLetterFromRotation(startAngle);
			// Mathf.Sign returns 1 for zero, so a release with no velocity steps as if moving
			// positively.
			int directionSign = (int) Mathf.Sign(direction);
			// Ends only when the angle reaches a letter in _validLetters.
			while (!_validLetters.Contains(letter))
			{
				// Steps against the direction of motion, back toward the release angle, one letter
				// per pass.
				startAngle -= directionSign * _rotationPerLetter;
				letter = GetLetterFromRotation(startAngle);
			}

			return startAngle;
		}
	}
}
