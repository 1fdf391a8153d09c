using System.Collections.Generic;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Hands out copies of its prefab under its own transform and takes them back for reuse.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefab;

        private readonly Stack<GameObject> free = new Stack<GameObject>();

        public GameObject Get()
        {
            GameObject obj = free.Count > 0 ? free.Pop() : Instantiate(prefab, transform);
            obj.SetActive(true);
            return obj;
        }

        public void ReturnObject(GameObject obj)
        {
            obj.SetActive(false);
            free.Push(obj);
        }
    }
}
