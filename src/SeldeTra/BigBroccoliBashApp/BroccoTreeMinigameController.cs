using System.Collections;
using TMPro;
using UnityEngine;

namespace SeldeTra.BigBroccoliBashApp
{
    /// <summary>
    /// Runs Big Broccoli Bash rounds: a round lasts the tier's duration and spawns the tier's
    /// power-ups. The clock waits while the swipe tutorial shows. When time runs out or the trunk
    /// is gone, input stops during a slow-motion moment, then the game-over panel shows the score.
    /// </summary>
    public class BroccoTreeMinigameController : MonoBehaviour
    {
        [SerializeField] BroccoTreeTiers _tiers;
        [SerializeField] int _level = 1;
        [SerializeField] float _slowMoDuration = 1.5f;
        [SerializeField] TMP_Text _timeText;
        [Space(15)]
        [SerializeField] BroccoTreeSwipe _swipe;
        [SerializeField] BroccoTreeTrunk _trunk;
        [SerializeField] BroccoTreeObjectManager _objectManager;
        [SerializeField] BroccoTreeScore _score;
        [SerializeField] BroccoTreeCombo _combo;
        [SerializeField] BroccoTreeGameOver _gameOver;
        [SerializeField] BroccoTreeSlowMo _slowMo;
        [SerializeField] BroccoTreeSounds _sounds;
        [SerializeField] Animator _prohyasAnimator;
        [SerializeField] Animator _vambreAnimator;

        float _timeLeft;
        bool _isPlaying;

        public bool IsPlayable { get { return _isPlaying; } }
        public bool HasTutorial { get; set; }
        public BroccoTreeGameOver GameOver { get { return _gameOver; } }
        public BroccoTreeSlowMo SlowMo { get { return _slowMo; } }
        public BroccoTreeSounds Sounds { get { return _sounds; } }
        public Animator ProhyasAnimator { get { return _prohyasAnimator; } }
        public Animator VambreAnimator { get { return _vambreAnimator; } }
        public BroccoTreeObjectManager ObjectManager { get { return _objectManager; } }
        public BroccoTreeTrunk Trunk { get { return _trunk; } }
        public BroccoTreeScore Score { get { return _score; } }
        public BroccoTreeCombo Combo { get { return _combo; } }

        void Start() {
            StartRound();
        }

        /// <summary>
        /// Also the game-over panel's play-again button.
        /// </summary>
        public void StartRound() {
            StopAllCoroutines();
            var tier = _tiers.GetTier(_level);
            _timeLeft = tier.Duration;
            _objectManager.SetPowerUps(tier.PowerUps);

            _slowMo.enabled = false;
            _gameOver.Restart();
            _score.Restart();
            _combo.Restart();
            // The trunk restart also restarts the object manager, which spawns the power-ups.
            _trunk.Restart();
            _swipe.Restart();
            HasTutorial = true;
            _isPlaying = true;
            UpdateTime();
        }

        public void AddTime(float seconds) {
            _timeLeft += seconds;
            UpdateTime();
        }

        void Update() {
            if (!_isPlaying || HasTutorial || _slowMo.enabled) {
                return;
            }

            _timeLeft = Mathf.Max(0, _timeLeft - Time.deltaTime);
            UpdateTime();
            if (_timeLeft <= 0 || _trunk.TreeHeight <= 0) {
                StartCoroutine(EndRound());
            }
        }

        IEnumerator EndRound() {
            _slowMo.enabled = true;
            // Counted in unscaled time, because the slow motion scales the game clock.
            for (float t = 0; t < _slowMoDuration; t += Time.unscaledDeltaTime) {
                yield return null;
            }
            _slowMo.enabled = false;

            _isPlaying = false;
            _combo.Stop();
            _sounds.Play(BroccoTreeSounds.SFX.GameOver);
            _gameOver.Show(_score.Value);
        }

        void UpdateTime() {
            _timeText.text = Mathf.CeilToInt(_timeLeft).ToString();
        }
    }
}
