/*
 * Bobs the arrow down by moveDistance and back again forever, killing the tween on destroy.
 */
using UnityEngine;
using DG.Tweening;

namespace DeadShell
{
    public class FxArrow : MonoBehaviour
    {
        public float moveDistance = 8f;

        private Tweener arrowTweener;

        // Use this for initialization
        void Start()
        {
            // The target comes from the position at Start, so with the default 8 the arrow moves
            // between y and y - 8, taking 0.4 s each way.
            arrowTweener =
                transform.DOLocalMoveY(transform.localPosition.y - moveDistance, 0.4f)
                   .SetLoops(-1, LoopType.Yoyo)
                   .SetEase(Ease.InOutQuad)
                   .OnKill(() =>
                   {
                       arrowTweener = null;
                   });
        }

        private void OnDestroy()
        {
            if (arrowTweener != null)
            {
                arrowTweener.Kill();
            }
        }
    }
}
