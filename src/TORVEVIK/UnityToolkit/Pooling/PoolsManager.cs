/*
 * Reuses instances of prefabs that carry a PooledObject, keeping one Pool per prefab, keyed by the
 * prefab GameObject's instance id. InstantiatePrefab takes a free instance or creates one, places
 * it under the given parent and calls Use. Releasing moves an instance back to the free list,
 * deactivates it, parks it under poolsContainer and calls Release. Objects with no pool id, or
 * calls made when no manager exists, fall back to plain Instantiate and Destroy. AwakeInstance
 * creates the preloadPrefabs entries up front, and SaveCurrentToPreloading writes the current pool
 * sizes back into that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Pooling
{
    public class PoolsManager : UniqueInstance<PoolsManager>
    {
        [SerializeField] private int poolsMinSize;
        [SerializeField] private Transform poolsContainer;
        [SerializeField] List<PreloadPrefab> preloadPrefabs = null;

        private Dictionary<int, Pool> pools;

        public static T InstantiatePrefab<T>(T prefab, Transform parent, Vector3 position = default, Quaternion rotation = default, bool startActive = false) where T : Component
        {
            if (Application.isPlaying)
            {
                var pooledObject = prefab.GetComponent<PooledObject>();

                if (pooledObject != null)
                {
                    if (Instance != null)
                    {
                        pooledObject = Instance.GetObjectFromPrefab(pooledObject, parent, position, rotation, startActive);
                        return pooledObject.GetComponent<T>();
                    }
                    else
                    {
                        Debug.LogWarning("Trying to instantiate a pooled object whereas ther is no PoolsManager in the scene");
                    }
                }
            }

            // This is the unpooled path. worldPositionStays false makes the position and rotation
            // below local to parent, the same as the pooled path.
            var instance = UnityEngine.Object.Instantiate<T>(prefab, parent, worldPositionStays:false);
            instance.transform.localPosition = position;
            instance.transform.localRotation = rotation;
            instance.gameObject.SetActive(startActive);
            return instance;
        }

        public static void ReleasePooledObject(PooledObject pooledObject)
        {
            // An object with no pool id, or one released while no manager exists, is destroyed
            // instead of returned to a pool.
            if (Instance != null && pooledObject.PoolId != -1)
            {
                Instance.ReleaseObject(pooledObject);
            }
            else
            {
                UnityEngine.Object.Destroy(pooledObject.gameObject);
            }
        }

        /// <summary>
        /// Unlike ReleasePooledObject, this accepts any GameObject. Outside play mode it uses
        /// DestroyImmediate, because Destroy is not allowed in edit mode.
        /// </summary>
        public static void ReleaseObject(GameObject obj)
        {
            var pooledObject = obj.GetComponent<PooledObject>();
            if (pooledObject && Instance && pooledObject.PoolId != -1)
            {
                Instance.ReleaseObject(pooledObject);
            }
            else
            {
                if (Application.isPlaying)
                {
                    Destroy(obj);
                }
                else
                {
                    DestroyImmediate(obj);
                }
            }
        }

        /// <summary>
        /// This must be started with StartCoroutine on some MonoBehaviour. WaitForSeconds uses
        /// scaled time, so the delay stretches with Time.timeScale.
        /// </summary>
        public static IEnumerator DelayReleaseObject(GameObject go, float delay)
        {
            yield return new WaitForSeconds(delay);
            PoolsManager.ReleaseObject(go);
        }

        public static void ReleaseAllPooledChildren(Transform parent)
        {
            // includeInactive is true so hidden pooled children are found too. The Used check
            // skips objects already released, so they are not released again.
            var pooledComponents = parent.GetComponentsInChildren<PooledObject>(true);

            foreach(var pooledObject in pooledComponents)
            {
                if( pooledObject.Used )
                {
                    ReleasePooledObject(pooledObject);
                }
            }
        }

        protected override void AwakeInstance()
        {
            pools = new Dictionary<int, Pool>();
            foreach(var preload in preloadPrefabs) 
            {
                var pool = GetPoolFromPrefab(preload.prefab);
                GrowPool(pool, preload.prefab, preload.preloadCount);
            }            
        }

        /// <summary>
        /// The key is the instance id of whatever is passed as the prefab, so every request with
        /// the same prefab asset finds the same pool.
        /// </summary>
        private int GetPrefabPoolId(PooledObject prefab)
        {
            return prefab.gameObject.GetInstanceID();
        }

        private Pool GetPoolFromPrefab(PooledObject prefab)
        {
            var id = GetPrefabPoolId(prefab);

            Pool pool;
            if (!pools.TryGetValue(id, out pool))
            {
                pool = new Pool();
                pool.prefab = prefab;
                pool.id = id;

                pools[id] = pool;
            }

            return pool;
        }

        private Pool GetPoolById(int poolId)
        {
            Pool pool;
            pools.TryGetValue(poolId, out pool);
            return pool;
        }

        private PooledObject GetObjectFromPrefab(PooledObject prefab, Transform parent, Vector3 position = default, Quaternion rotation = default, bool startActive = false)
        {
            var pool = GetPoolFromPrefab(prefab);

            PooledObject obj;

            if (pool.freeObjects.Count > 0)
            {
                // Takes the first free object and moves it from the free list to the used set.
                obj = pool.freeObjects[0];
                pool.freeObjects.RemoveAt(0);
                pool.usedObjets.Add(obj);
                // worldPositionStays false makes the local position and rotation set below
                // relative to the new parent.
                obj.transform.SetParent(parent, false);
            }
            else
            {
                // A new instance is already added to usedObjets inside InstantiateObjectForPool.
                obj = InstantiateObjectForPool(pool, prefab, parent, startActive);
            }

            obj.transform.localPosition = position;
            obj.transform.localRotation = rotation;
            obj.gameObject.SetActive(startActive);
            // Use runs after placement and activation, so OnReset listeners see the final state.
            // It also sets Used, which the release path requires.
            obj.Use();

            return obj;
        }

        private PooledObject InstantiateObjectForPool(Pool pool, PooledObject prefab, Transform parent, bool startActive = false )
        {
            // The prefab's own active flag is set to startActive just for the Instantiate call and
            // then restored. The clone therefore starts in the requested state; an inactive clone
            // does not run Awake or OnEnable until it is activated.
            var isActive = prefab.gameObject.activeSelf;
            if( startActive != isActive)
            {
                prefab.gameObject.SetActive(startActive);
            }
            
            var obj = GameObject.Instantiate(prefab, parent, false);

            if (startActive != isActive)
            {
                prefab.gameObject.SetActive(isActive);
            }

            obj.AddToPool(pool.id);
            // Names count up per pool before the increment, e.g. "Bullet_0", then "Bullet_1".
            obj.name = prefab.name + "_" + pool.totalObjectsCount;
            pool.usedObjets.Add(obj);
            pool.totalObjectsCount++;

            return obj;
        }

        private void GrowPool(Pool pool, PooledObject prefab, int num)
        {
            for (int i = 0; i < num; i++)
            {
                // Each preload clone is created inactive under poolsContainer and counted as used.
                // It is then released at once through the private PooledObject overload, which
                // moves it to the free list and calls Release.
                var obj = InstantiateObjectForPool(pool, prefab, poolsContainer);
                ReleaseObject(obj);
            }
        }

        private void ReleaseObject(PooledObject pooledObject)
        {
            // A second release of the same object fails this check and is only logged, so an
            // object cannot enter freeObjects twice through here.
            if (pooledObject.Used)
            {
                var pool = GetPoolById(pooledObject.PoolId);
                if (pool != null)
                {
                    if (pool.usedObjets.Contains(pooledObject))
                    {
                        pool.usedObjets.Remove(pooledObject);
                    }

                    pool.freeObjects.Add(pooledObject);

                    // The object is deactivated and reparented before Release, so OnRelease
                    // listeners run on an already hidden object.
                    pooledObject.gameObject.SetActive(false);
                    pooledObject.transform.SetParent(poolsContainer, false);
                    pooledObject.Release();
                }
                else
                {
                    Debug.LogWarning("Releasing used object but no pool found", pooledObject.gameObject);
                }
            }
            else
            {
                Debug.LogWarning("Releasing a non used object", pooledObject.gameObject);
            }
        }

        private void OnApplicationQuit()
        {
            Clear();
        }

        private void OnDestroy()
        {
            Clear();
        }

        [ContextMenu("Clear")]
        private void Clear()
        {
            // Destroys every instance in every pool, free or used, clearing each pool id first so
            // PooledObject.OnDestroy does not warn. The pools themselves stay in the dictionary
            // with empty lists.
            foreach (var pool in pools)
            {
                foreach (var obj in pool.Value.freeObjects)
                {
                    obj.RemoveFromPool();
                    UnityEngine.Object.Destroy(obj.gameObject);
                }

                foreach (var obj in pool.Value.usedObjets)
                {
                    obj.RemoveFromPool();
                    UnityEngine.Object.Destroy(obj.gameObject);
                }

                // Resetting the count makes clone names start again at "_0".
                pool.Value.totalObjectsCount = 0;
                pool.Value.freeObjects.Clear();
                pool.Value.usedObjets.Clear();
            }
        }

        /// <summary>
        /// Replaces the preload list with one entry per pool, using the number of instances created
        /// since the last Clear. For example, a pool that grew to 12 objects preloads 12 next time.
        /// </summary>
        public void SaveCurrentToPreloading()
        {
            preloadPrefabs.Clear();

            foreach (var kvp in pools)
            {
                var pool = kvp.Value;
                var preload = new PreloadPrefab();
                preload.prefab = pool.prefab;
                preload.preloadCount = pool.totalObjectsCount;
                preloadPrefabs.Add(preload);
            }
        }

        /// <summary>
        /// freeObjects is an ordered list taken from the front; usedObjets is a set, so membership
        /// checks and removal are quick.
        /// </summary>
        private class Pool
        {
            public PooledObject prefab;
            public int id = -1;
            public int totalObjectsCount;
            public List<PooledObject> freeObjects = new List<PooledObject>();
            public HashSet<PooledObject> usedObjets = new HashSet<PooledObject>();
        }

        [Serializable]
        public class PreloadPrefab
        {
            public PooledObject prefab;
            public int preloadCount;
        }

    }
}
