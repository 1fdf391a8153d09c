/*
 * A pooled crit or miss popup. ShowLabel picks the sprite for the current language, hides the
 * label, flashes a white overlay in and moves the label up 14 units. When the flash completes, the
 * label appears and the overlay fades; when the rise completes, the label settles back down 7
 * units. After fadeDelay, the coroutine flashes white again, hides the label under it, fades the
 * white out and deactivates, clearing IsRunning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace DeadShell
{
    public class FxLabel : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Image labelBg;
        [SerializeField]
        private UnityEngine.UI.Image whiteFade;

        [SerializeField]
        private Sprite labelCritSprite;
        [SerializeField]
        private Sprite labelMissSprite;
        [SerializeField]
        private SpriteHolder labelSpHolder;

        [HideInInspector]
        public bool IsRunning;

        private const float fadeShowTime = 0.1f;
        private const float moveUpTime = 0.15f;

        public enum LabelType
        {
            Miss = 0,
            Crit = 1
        }

        public void ShowLabel(LabelType type, Vector3 startPosition, float fadeDelay = 0.5f)
        {
            gameObject.SetActive(true);
            IsRunning = true;
            // Both sprites are reloaded on every show, so a language change takes effect on the
            // next label; this overwrites the serialized sprite fields.
            labelCritSprite = labelSpHolder.GetSprite("label_crit_" + Singleton<LocalizationManager>.Instance.CurrentLang.ToString().ToLower());
            labelMissSprite = labelSpHolder.GetSprite("label_miss_" + Singleton<LocalizationManager>.Instance.CurrentLang.ToString().ToLower());
            if (type == LabelType.Crit)
            {
                labelBg.sprite = labelCritSprite;
            }

            if(type == LabelType.Miss)
            {
                labelBg.sprite = labelMissSprite;
            }

            transform.localPosition = startPosition;
            labelBg.color = new Color(1f, 1f, 1f, 0f);
            whiteFade.color = new Color(1f, 1f, 1f, 0f);

            whiteFade.DOColor(new Color(1f, 1f, 1f, 1f), fadeShowTime).OnComplete(ShowFadeCompleted);

            // The rise runs alongside the white flash. With fadeDelay 0.5, the label is gone 0.7 s
            // after ShowLabel: a 0.5 s wait plus two 0.1 s fades.
            transform.DOLocalMoveY(transform.localPosition.y + 14f, moveUpTime).OnComplete(MoveUpCompleted);

            StartCoroutine(ProcessLabel(fadeDelay));
        }

        IEnumerator ProcessLabel(float fadeDelay)
        {
            yield return new WaitForSeconds(fadeDelay);

            whiteFade.DOColor(new Color(1f, 1f, 1f, 1f), fadeShowTime);

            yield return new WaitForSeconds(fadeShowTime);

            labelBg.color = new Color(1f, 1f, 1f, 0f);
            whiteFade.DOColor(new Color(1f, 1f, 1f, 0f), fadeShowTime);

            yield return new WaitForSeconds(fadeShowTime);

            gameObject.SetActive(false);
            IsRunning = false;
        }

        void ShowFadeCompleted()
        {
            whiteFade.DOColor(new Color(1f, 1f, 1f, 0f), fadeShowTime);
            labelBg.color = new Color(1f, 1f, 1f, 1f);

        }

        void MoveUpCompleted()
        {
            transform.DOLocalMoveY(transform.localPosition.y - 7f, moveUpTime);
        }
    }
}
