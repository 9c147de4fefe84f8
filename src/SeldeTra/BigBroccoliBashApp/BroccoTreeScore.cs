/*
 * Holds the round's score and rewrites the text after every change. Add applies the current combo
 * count before it registers the hit, so a hit scores at the old step. AddBonus adds points with no
 * multiplier and leaves the combo alone.
 */
using TMPro;
using UnityEngine;

namespace SeldeTra.BigBroccoliBashApp
{
    /// <summary>
    /// The round's score. Each cut counts once per combo step and extends the combo.
    /// </summary>
    public class BroccoTreeScore : MonoBehaviour
    {
        [SerializeField] BroccoTreeMinigameController _controller;
        [SerializeField] TMP_Text _scoreText;

        public int Value { get; private set; }

        public void Add(int points) {
            // Combo 0 or 1 multiplies by 1; combo 3 turns 10 points into 30.
            Value += points * Mathf.Max(1, _controller.Combo.Count);
            _controller.Combo.Hit();
            UpdateText();
        }

        public void AddBonus(int points) {
            Value += points;
            UpdateText();
        }

        public void Restart() {
            Value = 0;
            UpdateText();
        }

        void UpdateText() {
            _scoreText.text = Value.ToString();
        }
    }
}
