/*
 * Returns the first component of type T found on the inspector-assigned objects, in array order,
 * or null when none has one.
 */
namespace DeadShell {
    using UnityEngine;

    public class Blackboard : MonoBehaviour {
        [SerializeField]
        private GameObject[] objects;
        public T GetObject<T>() where T : MonoBehaviour {
            foreach (GameObject go in objects) {
                T t = go.GetComponent<T>();
                if (t != null)
                    return t;
            }

            return null;
        }
    }
}
