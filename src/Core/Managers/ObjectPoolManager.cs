/*
 * Reuses copies of often spawned prefabs (enemies, bullets, effects). CreatePool makes inactive copies
 * ahead of time under an inactive pool holder, so they run no lifecycle until spawned. Spawn takes an
 * idle copy (or makes one when the pool is empty or was never created), places it and activates it;
 * Unspawn deactivates it and puts it back under the pool holder. ClearPool destroys every copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LORRETEC.Core.Managers
{
    public class ObjectPoolManager : MonoBehaviour
    {
        private class Pool
        {
            public GameObject prefab;
            public readonly Stack<GameObject> idle = new Stack<GameObject>();
            public readonly List<GameObject> copies = new List<GameObject>();
        }

        private Transform poolHolder;
        /// <summary>
        /// Pools by the prefab's instance id.
        /// </summary>
        private readonly Dictionary<int, Pool> pools = new Dictionary<int, Pool>();
        /// <summary>
        /// The pool of each spawned copy, by the copy's instance id.
        /// </summary>
        private readonly Dictionary<int, Pool> spawned = new Dictionary<int, Pool>();

        private void Awake()
        {
            var holder = new GameObject("ObjectPool");
            holder.transform.SetParent(transform, false);
            holder.SetActive(false);
            poolHolder = holder.transform;
        }

        public void CreatePool(GameObject prefab, int count)
        {
            Pool pool = GetPool(prefab);
            while (pool.idle.Count < count)
            {
                pool.idle.Push(CreateCopy(pool));
            }
        }

        public void ClearPool()
        {
            foreach (Pool pool in pools.Values)
            {
                foreach (GameObject copy in pool.copies)
                {
                    if (copy != null)
                    {
                        Destroy(copy);
                    }
                }
            }

            pools.Clear();
            spawned.Clear();
        }

        public GameObject Spawn(GameObject prefab)
        {
            return Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
        }

        public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return Spawn(prefab, null, position, rotation);
        }

        public GameObject Spawn(GameObject prefab, Transform parent)
        {
            return Spawn(prefab, parent, prefab.transform.localPosition);
        }

        public GameObject Spawn(GameObject prefab, Transform parent, Vector3 localPosition)
        {
            GameObject copy = Take(prefab);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = localPosition;
            copy.transform.localRotation = prefab.transform.localRotation;
            copy.SetActive(true);
            return copy;
        }

        public GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Take(prefab);
            copy.transform.SetParent(parent, false);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(true);
            return copy;
        }

        public void Unspawn(GameObject copy)
        {
            if (copy == null)
            {
                return;
            }

            // A copy the pool does not know (not spawned by it, or spawned before ClearPool) is only
            // deactivated.
            copy.SetActive(false);

            Pool pool;
            if (spawned.TryGetValue(copy.GetInstanceID(), out pool))
            {
                spawned.Remove(copy.GetInstanceID());
                copy.transform.SetParent(poolHolder, false);
                pool.idle.Push(copy);
            }
        }

        private Pool GetPool(GameObject prefab)
        {
            Pool pool;
            if (!pools.TryGetValue(prefab.GetInstanceID(), out pool))
            {
                pool = new Pool() { prefab = prefab };
                pools.Add(prefab.GetInstanceID(), pool);
            }
            return pool;
        }

        private GameObject CreateCopy(Pool pool)
        {
            GameObject copy = Instantiate(pool.prefab, poolHolder, false);
            copy.name = pool.prefab.name;
            copy.SetActive(false);
            pool.copies.Add(copy);
            return copy;
        }

        /// <summary>
        /// An inactive copy of the prefab, taken from its pool or made when none is idle.
        /// </summary>
        private GameObject Take(GameObject prefab)
        {
            Pool pool = GetPool(prefab);
            GameObject copy = null;
            while (copy == null && pool.idle.Count > 0)
            {
                // Copies destroyed while idle (with their scene, for instance) are skipped.
                copy = pool.idle.Pop();
            }
            if (copy == null)
            {
                copy = CreateCopy(pool);
            }

            copy.transform.localScale = prefab.transform.localScale;
            spawned[copy.GetInstanceID()] = pool;
            return copy;
        }
    }
}
