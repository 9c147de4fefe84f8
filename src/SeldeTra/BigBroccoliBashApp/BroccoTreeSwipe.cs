/*
 * Turns touch or mouse drags into cuts across the trunk. Update tracks the pointer, measures each
 * drag's speed, and passes candidate swipes to Swipe. Swipe checks length, speed, slope and the
 * trunk's vertical band before starting DoCut. DoCut is guarded by a flag so only one runs at a
 * time; it intersects the swipe with the trunk's side edges, draws the line there, runs the
 * controller's cut, trunk and clear steps in order, then scores.
 */
using System.Collections;
using DG.Tweening;
using CalvaVan.Utils;
using UnityEngine;

namespace SeldeTra.BigBroccoliBashApp {
	public class BroccoTreeSwipe : MonoBehaviour {
		[SerializeField]
		BroccoTreeMinigameController _controller;
		[Space(15)]
		[SerializeField]
		Camera _camera;
		[SerializeField]
		LineRenderer _swipeLine;
		Vector2 _swipeStartPoint;
		Vector2 _swipeEndPoint;
		[SerializeField]
		SwipeRule _swipeRule;
		/// <summary>
		/// The x values of _trunkTopLeft and _trunkBotRight give the edges a cut is intersected
		/// with, and their y values give the band a swipe must lie in, so topLeft.y must be the
		/// larger.
		/// </summary>
		[SerializeField]
		Vector2 _trunkTopLeft;
		[SerializeField]
		Vector2 _trunkBotRight;

		[SerializeField]
		float _minimumTouchSwipeLength = 1f;
		[SerializeField]
		float _touchSwipeVelocityThreshold = 10f;
		[SerializeField]
		float _cutSize = 1f;
		[SerializeField]
		float _sliceSizeModifier = 0.8f;
		[SerializeField]
		float _sliceDelay = 1f;


		[SerializeField]
		float _swipeLineWidthMax = 1f;
		float _swipePrevDelta;
		float _swipeStartTime;
		float _swipeLineWidth;

		[SerializeField]
		float _mouseSwipeVelocityThreshold = 30f;
		bool _mouseDrag = false;
		Vector2 _prevMousePosition;

		[SerializeField] float _maxAngle;

		[SerializeField] GameObject _swipeTutorial;

		bool _cutInProgress;

        #region Public Interface
        public float CutSize {
            get { return _cutSize; }
            set { _cutSize = value; }
        }
        public Vector2 FingerPosition { get; set; }
        public Vector2 FingerEndPosition { get; set; }
        public enum SwipeRule {
            StartsInArea,
            EndsInArea,
            StartsAndEndsInArea
        }
        #endregion
        #region Global Methods
        void Awake()
        {
            CutSize = _cutSize;
            _swipeLine.material.renderQueue = 9999;
            _swipeLine.sortingLayerName = "Overlay";
        }
        void Update () {
			if (!_controller.IsPlayable) {
				return;
			}

			_swipeLine.SetWidth(_swipeLineWidth, _swipeLineWidth);

			if (!_controller.GameOver.IsGameOver && !_controller.SlowMo.enabled) {
				// In the editor, Space fakes a cut between random heights on the two edges at
				// speed 100, which is checked against the mouse threshold.
				if (Input.GetKeyDown(KeyCode.Space) && Application.isEditor) {
					Vector2 start = new Vector2(_trunkTopLeft.x, Random.Range(_trunkTopLeft.y, _trunkBotRight.y));
					Vector2 end = new Vector2(_trunkBotRight.x, Random.Range(_trunkTopLeft.y, _trunkBotRight.y));
					Swipe(start, end, 100, false);
				} else if (Input.touchCount > 0) {
					Touch touch = Input.GetTouch(0);

					FingerPosition = _camera.ScreenToWorldPoint(touch.position);

					if (touch.phase == TouchPhase.Began) {
						OnStartSwipe(FingerPosition);
					} else if (touch.phase == TouchPhase.Moved) {
						_swipeEndPoint = FingerPosition;
						FingerEndPosition = FingerPosition;

						float dist = Vector2.Distance(_swipeStartPoint, _swipeEndPoint);

						// Speed is world distance over seconds since the touch began; for example,
						// 3 units in 0.2 s gives 15, above the default 10. After an accepted swipe
						// the start moves to the finger, so a continuing drag can cut again.
						if (dist > _minimumTouchSwipeLength) {
							float timeHeld = Time.time - _swipeStartTime;
							float velocity = dist / timeHeld;
							
							if (Swipe(_swipeStartPoint, _swipeEndPoint, velocity, true)) {
								OnStartSwipe(FingerPosition);
							}
						}
					}
				} else {
					FingerPosition = _camera.ScreenToWorldPoint(Input.mousePosition);

					if (Input.GetMouseButtonDown(0)) {
						_mouseDrag = true;
						_swipeStartPoint = FingerPosition;
						_prevMousePosition = Input.mousePosition;
						_swipePrevDelta = 0;
					}

					if (Input.GetMouseButton(0) && _mouseDrag) {
						Vector2 mpos = Input.mousePosition;
						float delta = (mpos - _prevMousePosition).magnitude;
						_prevMousePosition = mpos;
						// Mouse speed is screen pixels per frame averaged over two frames; for
						// example, 40 and 24 give 32, above the default 30. A pause under one
						// pixel re-anchors the start, and an accepted cut ends the drag until the
						// button is pressed again.
						float averageDelta = (delta + _swipePrevDelta) / 2;
						_swipePrevDelta = delta;
						if (averageDelta < 1) {
							_swipeStartPoint = FingerPosition;
						} else if (averageDelta > _mouseSwipeVelocityThreshold) {
							_swipeEndPoint = FingerPosition;
							FingerEndPosition = FingerPosition;

							_mouseDrag = !Swipe(_swipeStartPoint, _swipeEndPoint, averageDelta, false);
						}
					} else if (!Input.GetMouseButton(0) && _mouseDrag) {
						_mouseDrag = false;
					}
				}
			}
		}
        #endregion

        public void Restart()
        {
            _swipeTutorial.SetActive(true);
        }
        #region Private Methods
        void OnStartSwipe(Vector3 position) {
			_swipeStartPoint = position;
			_swipeStartTime = Time.time;
		}

		bool Swipe(Vector3 start, Vector3 end, float velocity, bool touch = true) {
			float dist = Vector3.Distance(start, end);
			// The direction is flipped to point rightward, so dragging either way gives the same
			// angle. The expression reduces to atan2(dy, dx); for example, (0.8, 0.6) gives about
			// 36.9 degrees, which must lie within ±_maxAngle.
			Vector3 dir = (start.x < end.x) ? (end - start).normalized : (start - end).normalized;
			Vector3 forward = Vector3.right;
			float angle = Mathf.Atan2(Vector3.Dot(-Vector3.forward, Vector3.Cross(dir, forward)), Vector3.Dot(dir, forward)) * Mathf.Rad2Deg;
			// The touch minimum length also applies to mouse swipes. EndsInArea skips the start
			// check, StartsInArea skips the end check, and StartsAndEndsInArea checks both.
			bool cut = dist > _minimumTouchSwipeLength
					&& velocity > (touch ? _touchSwipeVelocityThreshold : _mouseSwipeVelocityThreshold)
					&& angle <= _maxAngle && angle >= -_maxAngle
					&& ( _swipeRule == SwipeRule.EndsInArea || WithinSwipeArea(start) )
					&& ( _swipeRule == SwipeRule.StartsInArea || WithinSwipeArea(end) );

			if (cut && !_cutInProgress) {
                if (_swipeTutorial.activeSelf)
                {
                    _swipeTutorial.SetActive(false);
                    _controller.HasTutorial = false;
                }
                StartCoroutine(DoCut(start, end, angle));
			}

			// Returns true for a valid swipe even when a running cut blocked a new one, so the
			// caller still re-anchors or ends its drag.
			return cut;
		}

		IEnumerator DoCut(Vector2 start, Vector2 end, float angle) {

			_cutInProgress = true;

            _controller.Sounds.Play(BroccoTreeSounds.SFX.SwordSwipe);

			Vector2 leftIntersect = LineUtils.LineIntersectionPoint(start, end, _trunkTopLeft, new Vector2(_trunkTopLeft.x, _trunkBotRight.y));
			Vector2 rightIntersect = LineUtils.LineIntersectionPoint(start, end, new Vector2(_trunkBotRight.x, _trunkTopLeft.y), _trunkBotRight);

			DrawSwipeLine(leftIntersect, rightIntersect, start.x < end.x);

			// Cut size is read once so the whole sequence uses one value; objects are cut with it
			// scaled by the slice modifier.
			float cutSize = _cutSize;
            
            var animator = (start.x < end.x) ? _controller.ProhyasAnimator : _controller.VambreAnimator;
            animator.SetInteger("AttackAnim", Random.Range(0,3));
            animator.SetTrigger("Attack");

            yield return StartCoroutine(_controller.ObjectManager.CutObjects(leftIntersect, rightIntersect, cutSize * _sliceSizeModifier));
            yield return StartCoroutine(_controller.Trunk.CutTrunk(leftIntersect, rightIntersect, cutSize, angle, _sliceDelay));
			yield return StartCoroutine(_controller.ObjectManager.ClearObjects(leftIntersect, rightIntersect, cutSize ));

			_controller.Trunk.BounceTrunk();
			// Score grows by the rounded cut size, so 1.4 adds 1, and the flag clears only after a
			// further 0.1 s.
			_controller.Score.Add((int) Mathf.RoundToInt(cutSize));

			yield return new WaitForSeconds(0.1f);

			_cutInProgress = false;
		}

		void DrawSwipeLine(Vector2 leftIntersect, Vector2 rightIntersect, bool leftToRight) {
			Vector2 sliceDir = (leftToRight) ? (rightIntersect - leftIntersect).normalized : (leftIntersect - rightIntersect).normalized;
			Vector2 swipeStart = ((leftToRight) ? leftIntersect : rightIntersect) - sliceDir;
			Vector2 swipeEnd = ((leftToRight) ? rightIntersect : leftIntersect) + sliceDir;

			FingerEndPosition = swipeEnd;

			DOTween.Kill( "SwipeLineWidth" );
			// Width scales with the combo count, e.g. 1 × 0.8 × 3 = 2.4, and fades to zero over
			// 0.1 s after a delay of 0.1 s plus the slice delay. Killing the id first lets a new
			// cut restart the fade.
			_swipeLineWidth = _swipeLineWidthMax * _sliceSizeModifier * _controller.Combo.Count;
			DOTween.To(() => _swipeLineWidth, x => _swipeLineWidth = x, 0f, 0.1f).SetId( "SwipeLineWidth" ).SetDelay( 0.1f + _sliceDelay );
			_swipeLine.SetPositions( new Vector3[] { new Vector3( swipeEnd.x, swipeEnd.y, -5 ), new Vector3( swipeStart.x, swipeStart.y, -5 ) } );
		}

		bool WithinSwipeArea(Vector3 point) {
			return point.y <= _trunkTopLeft.y && point.y >= _trunkBotRight.y;
		}
		#endregion
	}
}
