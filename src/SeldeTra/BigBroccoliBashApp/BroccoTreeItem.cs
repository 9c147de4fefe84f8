using UnityEngine;

namespace SeldeTra.BigBroccoliBashApp
{
    /// <summary>
    /// A power-up on the trunk. Cutting through it adds its bonus time and score.
    /// </summary>
    public class BroccoTreeItem : MonoBehaviour
    {
        [SerializeField] float _bonusTime;
        [SerializeField] int _bonusScore;

        public float BonusTime { get { return _bonusTime; } }
        public int BonusScore { get { return _bonusScore; } }
    }
}
