/*
 * Marks an instance as part of a pool and tracks whether it is in use. Use and Release flip that
 * flag and notify every PooledObjectListener in its children through OnReset and OnRelease. A pool
 * id of -1 means "in no pool", and destroying an object that still holds an id logs a warning.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Pooling
{
    public class PooledObject : MonoBehaviour
    {
        public int PoolId
        {
            get
            {
                return poolId;
            }
        }

        public bool Used
        { 
            get
            {
                return used;
            }
        }

        private int poolId = -1;
        /// <summary>
        /// Starts as true, so a freshly instantiated object counts as in use until it is released.
        /// </summary>
        private bool used = true;

        public void Use()
        {
            used = true;

            var listeners = GetComponentsInChildren<PooledObjectListener>();
            foreach (var listener in listeners)
            {
                listener.OnReset();
            }
        }

        public void Release()
        {
            used = false;

            var listeners = GetComponentsInChildren<PooledObjectListener>();
            foreach (var listener in listeners)
            {
                listener.OnRelease();
            }
        }

        public void AddToPool(int poolId)
        {
            this.poolId = poolId;
        }

        public void RemoveFromPool()
        {
            poolId = -1;
        }


        void OnDestroy()
        {
            if (PoolId != -1)
            {
                Debug.LogWarning("Pooled object " + this.name + "destroyed whereas not ready. You should not destroy a pooled , but use the PoolsManager");
            }
        }
    }
}
