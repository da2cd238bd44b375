// Reuses inactive copies of a prefab: SpawnObject activates a free copy (or makes one), ReturnObject puts it back.
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.Util
{
    public class ObjectPool
    {
        /// <summary>
        /// Copied only when no free copy is left.
        /// </summary>
        private readonly GameObject prefab;
        private readonly Stack<GameObject> freeObjects = new Stack<GameObject>();

        public ObjectPool(GameObject prefab, int preallocate)
        {
            this.prefab = prefab;
            // Preallocated copies are deactivated at once and wait on the stack.
            for (int i = 0; i < preallocate; i++)
            {
                GameObject obj = Object.Instantiate(prefab);
                obj.SetActive(false);
                freeObjects.Push(obj);
            }
        }

        public GameObject SpawnObject()
        {
            // The most recently returned copy is reused first; when the stack is empty a new copy
            // is made, so the pool has no upper limit.
            GameObject obj = freeObjects.Count > 0 ? freeObjects.Pop() : Object.Instantiate(prefab);
            obj.SetActive(true);
            return obj;
        }

        public void ReturnObject(GameObject obj)
        {
            // Deactivated and made available to the next SpawnObject; the caller should stop using
            // it.
            obj.SetActive(false);
            freeObjects.Push(obj);
        }
    }
}
