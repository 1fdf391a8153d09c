/*
 * A bar made of a stretchable middle and two border images. Its width is set from code, and while
 * the object is active its sprites alternate between two sets every 0.1 seconds, making it
 * flicker.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

namespace DeadShell
{
    public class WhiteBar : MonoBehaviour
    {
        [SerializeField]
        private Image middle;
        [SerializeField]
        private Image leftBorder;
        [SerializeField]
        private Image rightBorder;
        [SerializeField]
        private Sprite middleSprite1;
        [SerializeField]
        private Sprite middleSprite2;
        [SerializeField]
        private Sprite borderSprite1;
        [SerializeField]
        private Sprite borderSprite2;

        /// <summary>
        /// Only the middle is resized. Both borders are hidden when the width is zero or less, so
        /// an empty bar shows no end caps.
        /// </summary>
        public void SetWidth(float width)
        {
            middle.rectTransform.sizeDelta = new Vector2(width, middle.rectTransform.sizeDelta.y);
            leftBorder.gameObject.SetActive(width > 0);
            rightBorder.gameObject.SetActive(width > 0);
        }

        private void OnEnable()
        {
            // A new loop starts on each enable; the loop has no exit and relies on Unity stopping
            // it when the object is deactivated.
            StartCoroutine(ProcessBlick());
        }

        /// <summary>
        /// One full cycle takes 0.2 seconds: the first sprite set for 0.1 seconds, then the second
        /// set for 0.1 seconds.
        /// </summary>
        private IEnumerator ProcessBlick()
        {
            while (true)
            {
                middle.sprite = middleSprite1;
                leftBorder.sprite = borderSprite1;
                rightBorder.sprite = borderSprite1;

                yield return new WaitForSeconds(0.1f);

                middle.sprite = middleSprite2;
                leftBorder.sprite = borderSprite2;
                rightBorder.sprite = borderSprite2;

                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
