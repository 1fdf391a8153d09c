/*
 * A pooled heal indicator. Show places and activates it, then a coroutine flashes the main image
 * in and out while the cross images drift upward. After 0.35 s the coroutine resets the crosses
 * and deactivates the object, clearing IsRunning so FxLabelManager can reuse it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DeadShell
{
    public class FxHealLabel : MonoBehaviour
    {
        [SerializeField]
        Image main;
        [SerializeField]
        Image[] bigCrosses;
        [SerializeField]
        Image[] smallCrosses;

        [HideInInspector]
        public bool IsRunning;

        public void Show(Vector3 startPosition)
        {
            gameObject.SetActive(true);
            IsRunning = true;
            transform.localPosition = startPosition;

            StartCoroutine(ProcessLabel());
        }

        IEnumerator ProcessLabel()
        {
            main.color = new Color(1f, 1f, 1f, 0f);

            // Two yoyo loops of 0.15 s fade the image in and then out, finishing just before the
            // 0.35 s wait ends.
            main.DOColor(new Color(1f, 1f, 1f, 1f), 0.15f).SetLoops(2, LoopType.Yoyo);

            for (int i = 0; i < bigCrosses.Length; i++)
            {
                bigCrosses[i].transform.DOLocalMoveY(bigCrosses[i].transform.localPosition.y + 8f, 0.35f);
            }

            for (int i = 0; i < smallCrosses.Length; i++)
            {
                smallCrosses[i].transform.DOLocalMoveY(smallCrosses[i].transform.localPosition.y + 4f, 0.35f);
            }

            yield return new WaitForSeconds(0.35f);

            // The crosses move back by the same 8 and 4 units, so each use starts from the layout
            // position instead of creeping upward.
            for (int i = 0; i < bigCrosses.Length; i++)
            {
                bigCrosses[i].transform.localPosition = new Vector3(bigCrosses[i].transform.localPosition.x,
                    bigCrosses[i].transform.localPosition.y - 8f, bigCrosses[i].transform.localPosition.z);
            }

            for (int i = 0; i < smallCrosses.Length; i++)
            {
                smallCrosses[i].transform.localPosition = new Vector3(smallCrosses[i].transform.localPosition.x,
                    smallCrosses[i].transform.localPosition.y - 4f, smallCrosses[i].transform.localPosition.z);
            }

            gameObject.SetActive(false);
            IsRunning = false;
        }
    }
}
