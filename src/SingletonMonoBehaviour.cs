using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Component whose scene instance registers itself as Instance when it wakes.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = this as T;
        }
    }
}
