using System.Collections.Generic;
using UnityEngine;

namespace SeldeTra.ShopApp
{
    /// <summary>
    /// Drops a random wobble toy into the shop room on each call. WobbleKillTrigger destroys the
    /// ones that fall out, and they no longer count.
    /// </summary>
    public class WobbleSpawner : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _wobblePrefabs;

        [SerializeField]
        private Transform _spawnPoint;

        [SerializeField]
        private float _spawnSpread = 1f;

        private readonly List<GameObject> _wobbles = new List<GameObject>();

        public int WobbleCount
        {
            get
            {
                // Destroyed wobbles compare equal to null.
                _wobbles.RemoveAll(wobble => wobble == null);
                return _wobbles.Count;
            }
        }

        public void Spawn()
        {
            var wobble = Instantiate(_wobblePrefabs.PickElement());
            wobble.transform.SetParent(_spawnPoint, false);
            wobble.transform.localPosition = new Vector3(Random.Range(-_spawnSpread, _spawnSpread), 0f, Random.Range(-_spawnSpread, _spawnSpread));
            wobble.transform.localEulerAngles = new Vector3(0f, Random.Range(0f, 360f), 0f);
            _wobbles.Add(wobble);
        }
    }
}
