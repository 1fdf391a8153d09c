/*
 * Adds a component type test using `is T`, which is true for T, its subclasses or implemented
 * interfaces.
 */
namespace DG.Tweening
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening.Core;

    public static class DOTweenAnimationExtensions {

        public static bool IsSameOrSubclassOf<T>(this Component t) {
            return t is T;
        }
    }
}
