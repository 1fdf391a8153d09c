// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions and the UI/audio
// modules): the DO* methods on Transform, Graphic, CanvasGroup and AudioSource.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float e)
        {
            return a + (b - a) * e;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            return new Vector3(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e), Lerp(a.z, b.z, e));
        }

        /// <summary>
        /// The snapping argument is ignored, so the position always moves smoothly, whereas DOTween
        /// with snapping true rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.position;
                return e => target.position = Lerp(start, endValue, e);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                return e => target.localPosition = Lerp(start, endValue, e);
            });
        }

        /// <summary>
        /// Here and in DOLocalMoveY, snapping is ignored as well, unlike DOTween, which snaps the
        /// moved axis to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float start = target.localPosition.x;
                return e =>
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(Lerp(start, endValue, e), p.y, p.z);
                };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float start = target.localPosition.y;
                return e =>
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(p.x, Lerp(start, endValue, e), p.z);
                };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return e => target.localScale = Lerp(start, endValue, e);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float start = target.localScale.x;
                return e =>
                {
                    Vector3 s = target.localScale;
                    target.localScale = new Vector3(Lerp(start, endValue, e), s.y, s.z);
                };
            });
        }

        // Only takes its time: nothing reads a rotation back.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () => e => { });
        }

        // Only takes its time: a shake ends where it started.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return new Tweener(target, duration, () => e => { });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Color start = target.color;
                return e => target.color = new Color(Lerp(start.r, endValue.r, e), Lerp(start.g, endValue.g, e),
                    Lerp(start.b, endValue.b, e), Lerp(start.a, endValue.a, e));
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float start = target.color.a;
                return e =>
                {
                    Color c = target.color;
                    target.color = new Color(c.r, c.g, c.b, Lerp(start, endValue, e));
                };
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float start = target.alpha;
                return e => target.alpha = Lerp(start, endValue, e);
            });
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float start = target.volume;
                return e => target.volume = Lerp(start, endValue, e);
            });
        }
    }
}
