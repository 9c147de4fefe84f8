/*
 * Tracks whether a round has ended and shows the final score on a panel. Show sets the flag,
 * writes the score and opens the panel. Restart clears the flag and hides the panel.
 */
using TMPro;
using UnityEngine;

namespace SeldeTra.BigBroccoliBashApp
{
    public class BroccoTreeGameOver : MonoBehaviour
    {
        [SerializeField] GameObject _panel;
        [SerializeField] TMP_Text _scoreText;

        public bool IsGameOver { get; private set; }

        public void Show(int score) {
            IsGameOver = true;
            _scoreText.text = score.ToString();
            _panel.SetActive(true);
        }

        public void Restart() {
            IsGameOver = false;
            _panel.SetActive(false);
        }
    }
}
