/*
 * Pulses the room light image between its starting alpha and full opacity, one second each way,
 * forever; the tween is killed when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DeadShell
{
    public class FxRoomLight : MonoBehaviour
    {
        public Image roomLight;

        private Tweener lightTweener;

        // Use this for initialization
        void Start()
        {
            lightTweener = roomLight.DOFade(1f, 1f).SetLoops(-1, LoopType.Yoyo).OnKill(() =>
            {
                lightTweener = null;
            });
        }

        private void OnDestroy()
        {
            if (lightTweener != null)
            {
                lightTweener.Kill();
            }
        }
    }
}
