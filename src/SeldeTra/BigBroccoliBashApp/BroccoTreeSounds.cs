using UnityEngine;
using Zenject;

namespace SeldeTra.BigBroccoliBashApp
{
    public class BroccoTreeSounds : MonoBehaviour
    {
        public enum SFX
        {
            SwordSwipe,
            ItemCut,
            GameOver
        }

        /// <summary>
        /// One group per SFX value, in the enum's order.
        /// </summary>
        [SerializeField] SoundGroup[] _sounds;

        [Inject] SoundManager _soundManager;

        public void Play(SFX sfx)
        {
            _soundManager.PlaySfx(_sounds[(int)sfx].GetClip());
        }
    }
}
