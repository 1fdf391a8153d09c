/*
 * Finds sprites by name in an inspector-set array: GetSprite returns the first match or null, and
 * GetRandomSprite picks evenly among the sprites not excluded by name.
 */
using System.Linq;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// A named set of sprites looked up by sprite name.
    /// </summary>
    public class SpriteHolder : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] sprites;

        public Sprite GetSprite(string name)
        {
            return sprites.FirstOrDefault(s => s.name == name);
        }

        public Sprite GetRandomSprite(params string[] except)
        {
            Sprite[] allowed = sprites.Where(s => except == null || !except.Contains(s.name)).ToArray();
            // Null when every sprite is excluded.
            return allowed.Length == 0 ? null : allowed[Random.Range(0, allowed.Length)];
        }
    }
}
