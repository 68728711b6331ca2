/*
 * Keeps a fixed number of prefab copies and hands them out either as checked-out objects or in
 * round-robin order. Initialize must run first and fills _pool with _poolSize instances placed at
 * the root position. In managed mode GetObject moves an object into a free _active slot and
 * activates it. Recycle with that slot index resets the object and puts it back into _pool. In
 * unmanaged mode objects never leave _pool, so Recycle finds nothing to return.
 */
using UnityEngine;
using Ixrito;
using Ixrito.Core;
using Ixrito.ResourceManagement;

namespace Ixrito.ResourceManagement
{
    public class Pool : MonoBehaviour
    {
        [SerializeField]
        protected Transform     _poolRoot;
        [SerializeField]
        protected PoolObject    _prefab;
        [SerializeField]
        private int             _poolSize = 10;
        [SerializeField]
        private bool            _managed = true;
        /// <summary>
        /// A null entry marks an object that is currently checked out in managed mode.
        /// </summary>
        [SerializeField]
        protected PoolObject[]  _pool;
        /// <summary>
        /// Next slot handed out in unmanaged mode; it wraps from _poolSize - 1 back to 0.
        /// </summary>
        private int             _poolIndex;
        /// <summary>
        /// Holds checked-out objects at the slot stored in their PoolIndex; a null entry means the
        /// slot is free.
        /// </summary>
        [SerializeField]
        protected PoolObject[]  _active;

        // ==========================================================================
        // Access
        // ==========================================================================

        public int GetPoolSize()
        {
            return _poolSize;
        }

        public Transform GetRoot()
        {
            return _poolRoot;
        }

        // ==========================================================================
        // Managed pool - So fire and forget works
        // ==========================================================================
        public void Initialize()
        {
            _pool = new PoolObject[_poolSize];
            _active = new PoolObject[_poolSize];
            PoolObject po;
            for (int i = 0; i < _poolSize; i++)
            {
                _active[i] = null;
                po = (PoolObject)GameObject.Instantiate(_prefab, _poolRoot.position, Quaternion.identity);
                po.Initialize();
                _pool[i] = po;
            }
        }

        public PoolObject GetObject()
        {
            PoolObject po = null;
            bool found = false;

            // Find an unused pool object
            if (_managed)
            {
                // Takes the first object still in the pool; e.g. after two calls on a pool of size
                // 3, the third call takes _pool[2].
                for (int i = 0; !found && i < _poolSize; i++)
                {
                    if (_pool[i] != null)
                    {
                        po = _pool[i];
                        _pool[i] = null;
                        found = true;
                    }
                }

                if (po != null)
                {
                    // Find a spot to store it in the active array
                    found = false;
                    for (int i = 0; !found && i < _poolSize; i++)
                    {
                        if (_active[i] == null)
                        {
                            // PoolIndex is the key that is later passed to Recycle to return this
                            // object.
                            po.PoolIndex = i;
                            po.gameObject.SetActive(true);
                            po.Go();
                            _active[i] = po;
                            found = true;
                        }
                    }
                }

                // no free pool...
                if (!found)
                {
                    po = null;
                }
            }
            // Infinite circular buffer, components go to the list forever
            // Used for UI where comps drop dead fast and you dont want them to get reset
            else
            {
                // Unmanaged mode returns the same instances again without activating them, calling
                // Go or removing them; with size 3 the calls yield _pool[0], [1], [2], then [0]
                // again.
                po = _pool[_poolIndex];
                _poolIndex++;
                if (_poolIndex >= _poolSize)
                {
                    _poolIndex = 0;
                }
            }
            return po;
        }

        // ==========================================================================
        // Recycling
        // ==========================================================================

        public void RecycleAll()
        {
            // Recycle skips empty slots, so every checked-out object is returned however full the
            // pool is.
            for (int i = 0; i < _poolSize; i++)
            {
                Recycle(i);
            }
        }

        public void Recycle(int poolIndex)
        {
            int i;
            bool found;

            // poolIndex indexes _active, not _pool; an empty slot makes the call do nothing, so
            // recycling the same index twice has no further effect.
            PoolObject po = _active[poolIndex];
            if (po != null)
            {
                // Get object ready for re-use
                po.ResetObject();
                po.gameObject.SetActive(false);
                po.transform.position = _poolRoot.position;


                // Clear active data
                _active[poolIndex] = null;

                // Add back to pool
                found = false;
                // The object goes to the first null slot in _pool, which need not be the slot it
                // left.
                for (i = 0; !found && i < _poolSize; i++)
                {
                    if (_pool[i] == null)
                    {
                        _pool[i] = po;
                        found = true;
                    }
                }
            }
        }
    }
}
