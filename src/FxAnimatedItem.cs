/*
 * Loops two tweens on a displayed item: the shine image spins continuously and the item icon bobs
 * up and down. Both tweens are killed when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DeadShell
{
    public class FxAnimatedItem : MonoBehaviour
    {
        public Image parentEmptyImage;
        public Image itemIcon;
        public Image shine;

        private Tweener shineTweener;
        private Tweener itemTweener;

        public void Animate()
        {
            // The OnKill callbacks null the fields, so OnDestroy only kills tweens that are still
            // alive.
            shineTweener = shine.transform.DOLocalRotate(new Vector3(0f, 0f, 180f), 3.8f, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).OnKill(() =>
            {
                shineTweener = null;
            });
            // The icon is raised by 3 first, so the 6-unit yoyo swings evenly from +3 to -3 around
            // its original position.
            itemIcon.transform.localPosition = new Vector3(itemIcon.transform.localPosition.x, itemIcon.transform.localPosition.y + 3f, itemIcon.transform.localPosition.z);
            var itemIconTarget = new Vector3(itemIcon.transform.localPosition.x, itemIcon.transform.localPosition.y - 6f, itemIcon.transform.localPosition.z);

            itemTweener = itemIcon.transform.DOLocalMove(itemIconTarget, 0.7f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).OnKill(() =>
            {
                itemTweener = null;
            });
        }

        private void OnDestroy()
        {
            if(shineTweener != null)
            {
                shineTweener.Kill();
            }

            if (itemTweener != null)
            {
                itemTweener.Kill();
            }
        }
    }
}
