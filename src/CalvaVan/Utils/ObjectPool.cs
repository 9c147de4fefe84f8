/*
 * Keeps inactive copies of registered prefabs so that a spawn pops a ready copy instead of
 * instantiating one, and a despawn deactivates the copy and returns it. Pools come from the
 * serialized Pools list in Awake or from ObjectToPool at runtime. Each pool is keyed by the
 * prefab's instance id, and a name-to-id map lets a despawn find the pool from the object's name
 * alone. The static calls go through the one instance set in Awake: Spawn needs that instance to
 * exist, while Despawn and ObjectToPool do nothing without it. Particle pools can restart their
 * effect on each spawn and schedule their own return with a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalvaVan.Utils
{
    public class ObjectPool : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; if several ObjectPool components wake, the last
        /// one to wake is the one the static calls use.
        /// </summary>
        private static ObjectPool _instance;

        /// <summary>
        /// Read once by CreatePools in Awake, so entries added to the list later are only pooled if
        /// they are also passed to ObjectToPool.
        /// </summary>
        [SerializeField][HideInInspector]
        public List<Pool> Pools = new List<Pool>();

        /// <summary>
        /// Pooled copies are renamed to prefab.name, so an object's name leads back through this
        /// map to its pool.
        /// </summary>
        private readonly Dictionary<string, int> _stringToInstanceId = new Dictionary<string, int>();
        /// <summary>
        /// Inactive copies per prefab instance id; as a stack, the most recently despawned copy is
        /// the next one spawned.
        /// </summary>
        private readonly Dictionary<int, Stack<GameObject>> _instanceIdToPool = new Dictionary<int, Stack<GameObject>>();
        /// <summary>
        /// Every registered prefab by instance id, from the inspector list or ObjectToPool, so that
        /// either kind of pool can grow.
        /// </summary>
        private readonly Dictionary<int, GameObject> _instanceIdToPrefab = new Dictionary<int, GameObject>();
        /// <summary>
        /// True only when auto-play was requested and the prefab has a ParticleSystem somewhere in
        /// its children.
        /// </summary>
        private readonly Dictionary<int, bool> _isInstanceIdParticle = new Dictionary<int, bool>();
        /// <summary>
        /// Read only when the particle flag above is true, so auto-recycle without auto-play has no
        /// effect.
        /// </summary>
        private readonly Dictionary<int, bool> _isInstanceIdRecyclingParticle = new Dictionary<int, bool>();

        /// <summary>
        /// One WaitForSeconds per distinct duration, so repeated delays reuse the same yield object
        /// instead of allocating a new one.
        /// </summary>
        private readonly Dictionary<float, WaitForSeconds> _waitForSeconds = new Dictionary<float, WaitForSeconds>();

        private void Awake()
        {
            _instance = this;
            CreatePools();
        }

        /// <summary>
        /// Pooled copies are parented under this object, so Unity destroys them along with it;
        /// DestroyPools then drops the references and stops pending timed despawns.
        /// </summary>
        private void OnDestroy()
        {
            _instance = null;
            DestroyPools();
        }

        /// <summary>
        /// Resolves the pool through the name map; an unknown name logs an error and returns null.
        /// </summary>
        public static GameObject Spawn(string objectName, Vector3 position = new Vector3(), Quaternion rotation = new Quaternion())
        {
            return _instance.SpawnObject(objectName, position, rotation);
        }

        /// <summary>
        /// Looks up by the prefab's own instance id, so it must be the same prefab object that was
        /// registered and not a spawned copy.
        /// </summary>
        public static GameObject Spawn(GameObject prefab, Vector3 position = new Vector3(), Quaternion rotation = new Quaternion())
        {
            return _instance.SpawnObject(prefab.GetInstanceID(), position, rotation);
        }

        /// <summary>
        /// Does nothing when no pool instance is alive, for example after the pool has been
        /// destroyed.
        /// </summary>
        public static void Despawn(GameObject obj)
        {
            if (!_instance)
                return;

            _instance.DespawnObject(obj);
        }

        /// <summary>
        /// Hands obj back to its pool after duration seconds through a coroutine running on the
        /// pool.
        /// </summary>
        public static void Despawn(GameObject obj, float duration)
        {
            if (!_instance)
                return;

            _instance.DespawnObject(obj, duration);
        }

        /// <summary>
        /// A prefab that is already registered keeps its first settings and preload; the repeat
        /// call only logs.
        /// </summary>
        public static void ObjectToPool(GameObject prefab, int preloadAmount)
        {
            if (!_instance)
                return;

            _instance.AddObjectToPool(prefab, preloadAmount, false, false);
        }

        public static void ObjectToPool(GameObject prefab, int preloadAmount, bool autoPlayParticle)
        {
            if (!_instance)
                return;

            _instance.AddObjectToPool(prefab, preloadAmount, autoPlayParticle, false);
        }

        public static void ObjectToPool(GameObject prefab, int preloadAmount, bool autoPlayParticle, bool autoRecycleParticle)
        {
            if (!_instance)
                return;

            _instance.AddObjectToPool(prefab, preloadAmount, autoPlayParticle, autoRecycleParticle);
        }

        /// <summary>
        /// A preloadAmount of zero or less creates an empty pool that grows later in SpawnObject.
        /// </summary>
        private void AddObjectToPool(GameObject prefab, int preloadAmount, bool autoPlayParticle, bool autoRecycleParticle)
        {
            if (prefab == null)
            {
                return;
            }

            int instanceId = prefab.GetInstanceID();

            // quick out if it already exists
            if (_instanceIdToPool.ContainsKey(instanceId))
            {
                Debug.Log(string.Format("Creating a pool for {0} is not needed, it already existed", prefab.name));
                return;
            }

            // add to dictionaries
            _instanceIdToPool.Add(instanceId, new Stack<GameObject>());
            _instanceIdToPrefab.Add(instanceId, prefab);
            // Two different prefabs with the same name share the name key; the one registered last
            // is found by name.
            _stringToInstanceId[prefab.name] = instanceId;

            bool particleExists = autoPlayParticle && prefab.GetComponentInChildren<ParticleSystem>() != null; // quick out to avoid activating objects -- faster
            _isInstanceIdParticle.Add(instanceId, particleExists);
            _isInstanceIdRecyclingParticle.Add(instanceId, autoRecycleParticle);


            // Each copy is renamed to the prefab name, which drops Unity's "(Clone)" suffix so
            // that DespawnObject can match it by name.
            for (int i = 0; i < preloadAmount; i++)
            {
                GameObject go = (GameObject)Instantiate(prefab);
                go.name = prefab.name;
                go.SetActive(false);
                // Parented under the pool with its world position kept; SpawnObject detaches it
                // again.
                go.transform.SetParent(transform, true);

                _instanceIdToPool[instanceId].Push(go);
            }
        }

        private GameObject SpawnObject(string objectName, Vector3 position, Quaternion rotation)
        {
            if (_stringToInstanceId.ContainsKey(objectName))
            {
                return SpawnObject(_stringToInstanceId[objectName], position, rotation);
            }

            Debug.LogError(objectName + " does not exist inside the objectpool");
            return null;
        }

        /// <summary>
        /// Reuses a pooled copy or instantiates a new one, then positions it, detaches it from the
        /// pool and restarts its particles if flagged. It activates the copy last, so the copy
        /// becomes active already at its new position and rotation.
        /// </summary>
        private GameObject SpawnObject(int objectInstanceId, Vector3 position, Quaternion rotation)
        {
            if (_instanceIdToPool.ContainsKey(objectInstanceId))
            {
                Stack<GameObject> poolStack = _instanceIdToPool[objectInstanceId];

                GameObject newObj;

                // if there are any in the pool, remove them from the pool and respawn them
                if (poolStack.Count > 0)
                {
                    newObj = poolStack.Pop();
                }
                else
                {
                    // Copies the prefab the pool was registered with.
                    GameObject original = GetObjectFromPool(objectInstanceId);
                    newObj = (GameObject)Instantiate(original);
                    newObj.name = original.name;
                }

                // Unlikely to happen, but just in case
                if (!newObj)
                    return null;

                // move to correct position and rotation
                newObj.transform.position = position;
                newObj.transform.rotation = rotation;

                // Moves the copy from under the pool to the scene root, keeping the world position
                // that was just set.
                newObj.transform.SetParent(null, true);

                // restart partilce system
                if (_isInstanceIdParticle[objectInstanceId])
                {
                    ParticleSystem ps = newObj.GetComponentInChildren<ParticleSystem>();

                    if (ps != null)
                    {
                        // Stopping, clearing and simulating to time 0, including children, resets
                        // the effect, so a reused copy shows no particles left over from its last
                        // play.
                        ps.Stop(true);
                        ps.Clear(true);
                        ps.Simulate(0, true);
                        ps.Play(true);

                        if (_isInstanceIdRecyclingParticle[objectInstanceId])
                        {
                            // Simplifies to startLifetime + startDelay; for example, duration 2,
                            // lifetime 1.5 and delay 0.5 give 2 + (1.5 - 2) + 0.5 = 2 seconds.
                            float duration = ps.duration + (ps.startLifetime - ps.duration) + ps.startDelay;
                            StartCoroutine(DespawnObjectInTime(newObj, duration));
                        }
                    }
                }

                // reactivate
                newObj.SetActive(true);

                return newObj;
            }

            Debug.LogError(objectInstanceId + " is not a valid value for an instanceId");
            return null;
        }

        private void DespawnObject(GameObject obj, float duration)
        {
            StartCoroutine(DespawnObjectInTime(obj, duration));
        }

        /// <summary>
        /// The pool is found only by the object's name, so a renamed copy counts as unknown and is
        /// destroyed.
        /// </summary>
        private void DespawnObject(GameObject obj)
        {
            if (_stringToInstanceId.ContainsKey(obj.name))
            {
                // The Contains check below walks the whole stack; it keeps an object that is
                // despawned twice from sitting in the pool twice and being handed to two callers.
                Stack<GameObject> poolStack = _instanceIdToPool[_stringToInstanceId[obj.name]];

                // check if this object is already pool
                if (poolStack.Contains(obj))
                {
                    return;
                }

                // The copy is deactivated and put back under the pool before it is pushed for
                // reuse.
                obj.SetActive(false);
                obj.transform.SetParent(transform, true);
                poolStack.Push(obj);
            }
            else {
                // Objects with no pool matching their name are destroyed, so Despawn also disposes
                // of objects that were never pooled.
                Debug.LogError(obj.name + " does not exist as an ObjectPool member");
                Destroy(obj);
            }
        }


        /// <summary>
        /// Registers the entries in list order; a null prefab is skipped, and a repeated prefab
        /// keeps the settings of its first entry.
        /// </summary>
        private void CreatePools()
        {
            for (int i = 0; i < Pools.Count; i++)
            {
                CreatePool(Pools[i]);
            }
        }

        private void CreatePool(Pool pool)
        {
            AddObjectToPool(pool.Prefab, pool.PreloadAmount, pool.IsParticleSystem, pool.IsRecyclingParticles);
        }

        /// <summary>
        /// Throws for an unregistered id; SpawnObject only calls it after its own ContainsKey
        /// check.
        /// </summary>
        private GameObject GetObjectFromPool(int instanceId)
        {
            return _instanceIdToPrefab[instanceId];
        }


        /// <summary>
        /// Only drops references and coroutines; it does not destroy the pooled copies themselves.
        /// </summary>
        private void DestroyPools()
        {
            _instanceIdToPool.Clear();
            _instanceIdToPrefab.Clear();
            _stringToInstanceId.Clear();
            _isInstanceIdParticle.Clear();
            _isInstanceIdRecyclingParticle.Clear();
            _waitForSeconds.Clear();
            StopAllCoroutines();
        }

        /// <summary>
        /// Float keys match exactly, so 0.5f and a computed 0.49999f get separate cache entries.
        /// </summary>
        private WaitForSeconds Wait(float duration)
        {
            if (!_waitForSeconds.ContainsKey(duration))
                _waitForSeconds.Add(duration, new WaitForSeconds(duration));

            return _waitForSeconds[duration];
        }

        private IEnumerator DespawnObjectInTime(GameObject obj, float duration)
        {
            yield return Wait(duration);

            // Unity's overloaded bool check is false for a destroyed object, so an object
            // destroyed during the wait is skipped.
            if (!obj)
                yield break;

            DespawnObject(obj);
        }
    }
}
