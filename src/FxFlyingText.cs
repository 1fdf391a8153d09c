/*
 * A pooled damage number that arcs up and to the right of where it spawns, then fades out. Init
 * colours the text red for crits and yellow otherwise, with white for misses overriding both. It
 * then picks a random end point and control point near the start and launches the flight, while
 * scale and fade tweens run alongside the movement.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DeadShell
{
    public class FxFlyingText : CommonFxFlying
    {
        [SerializeField]
        Text fxText;
        [SerializeField]
        CanvasGroup canvasGroup;

        bool isCritValue;
        int textValue;

        Vector3 middle;

        public void Init(Vector3 startPosition, int val, bool isCrit, bool isMiss)
        {
            textValue = val;
            isCritValue = isCrit;
            canvasGroup.alpha = 1f;

            fxText.color = isCrit ? new Color(204f / 255f, 72f / 255f, 58f / 255f, 255f / 255f) : new Color(220f / 255f, 210f / 255f, 85f / 255f, 255f / 255f);
            if (isMiss)
            {
                fxText.color = new Color(1f, 1f, 1f, 255f / 255f);
            }

            fxText.text = textValue.ToString();
            // The end lies 38–48 units right of and 12–18 below the start, and the control point
            // 19–25 right and 30–38 above, so the number rises and then falls.
            destination = new Vector2(Random.Range(startPosition.x + 38f, startPosition.x + 48f), Random.Range(startPosition.y - 12f, startPosition.y - 18f));
            middle = new Vector3(Random.Range(startPosition.x + 19f, startPosition.x + 25f), Random.Range(startPosition.y + 30f, startPosition.y + 38f), 0f);
            Init(startPosition);
            StartCoroutine(ProcessFlying());
        }

        IEnumerator ProcessFlying()
        {
            // The 0.25 s grow tween runs while the 0.05 s flight moves the text. Its completion
            // starts the shrink to zero and the fade, and the end of the shrink frees the object.
            transform.DOScale(new Vector3(isCritValue ? 2.5f : 1.5f, isCritValue ? 2.5f : 1.5f, 1f), 0.25f).
                SetUpdate(UpdateType.Fixed).OnComplete(() =>
                {
                    transform.DOScale(new Vector3(0f, 0f, 1f), isCritValue ? 0.7f : 0.5f).
                        SetUpdate(UpdateType.Fixed).OnComplete(() =>
                        {
                            IsUsing = false;
                            gameObject.SetActive(false);
                        });
                    canvasGroup.DOFade(0f, isCritValue ? 0.7f : 0.5f).SetUpdate(UpdateType.Fixed);
                });
            yield return StartCoroutine(ProcessFlying(0.05f, middle, 0.03f));
        }
    }
}
