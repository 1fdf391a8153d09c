/*
 * A pooled coin that flies to destination, then pops to 2.5x scale and shrinks back to normal over
 * 0.3 s before hiding and freeing itself.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace DeadShell
{
    public class FxFlyingCredits : CommonFxFlying
    {
        int moneyCount;

        public void Init(Vector3 startPosition, int money)
        {
            moneyCount = money;

            Init(startPosition);
            StartCoroutine(ProcessFlying());
        }

        public void Stop()
        {
            IsUsing = false;
            gameObject.SetActive(false);
        }

        IEnumerator ProcessFlying()
        {
            // A very short flight of 0.08–0.12 s, so the coin reaches its target almost at once.
            yield return StartCoroutine(ProcessFlying(Random.Range(0.08f, 0.12f), Random.Range(0.05f, 0.07f)));

            transform.localScale = new Vector3(2.5f, 2.5f, 1f);
            transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f).OnComplete(() =>
            {
                IsUsing = false;
                gameObject.SetActive(false);
            });
        }
    }
}
