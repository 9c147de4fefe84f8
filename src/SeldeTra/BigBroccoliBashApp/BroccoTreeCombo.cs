using TMPro;
using UnityEngine;

namespace SeldeTra.BigBroccoliBashApp
{
    /// <summary>
    /// Counts cuts made within _window seconds of each other. It falls back to 1 when the player
    /// pauses and is 0 outside a round.
    /// </summary>
    public class BroccoTreeCombo : MonoBehaviour
    {
        [SerializeField] float _window = 1f;
        [SerializeField] TMP_Text _comboText;

        float _timeLeft;

        public int Count { get; private set; }

        void Update() {
            if (Count > 1 && (_timeLeft -= Time.deltaTime) <= 0) {
                SetCount(1);
            }
        }

        public void Hit() {
            _timeLeft = _window;
            SetCount(Count + 1);
        }

        public void Restart() {
            SetCount(1);
        }

        public void Stop() {
            SetCount(0);
        }

        void SetCount(int count) {
            Count = count;
            _comboText.gameObject.SetActive(count > 1);
            _comboText.text = "x" + count;
        }
    }
}
