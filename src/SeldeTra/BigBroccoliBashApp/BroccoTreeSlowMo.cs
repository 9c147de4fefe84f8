using UnityEngine;

namespace SeldeTra.BigBroccoliBashApp
{
    /// <summary>
    /// Slows the game down while enabled; the swipe ignores input meanwhile.
    /// </summary>
    public class BroccoTreeSlowMo : MonoBehaviour
    {
        [SerializeField] float _timeScale = 0.25f;

        void OnEnable() {
            Time.timeScale = _timeScale;
        }

        void OnDisable() {
            Time.timeScale = 1f;
        }
    }
}
