/*
 * Gives end-of-raid menus fade helpers that return DOTween completion waits, so subclass
 * coroutines can yield on them to show the continue button, or to cover the screen with a sprite
 * and later uncover it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class CommonEndRaidMenu : CommonMenu
    {
        [SerializeField]
        private CanvasGroup continueButtonGroup;
        
        [SerializeField]
        private Image nextLevelFade;
        
        /// <summary>
        /// Set and read by subclasses; nothing here uses it.
        /// </summary>
        protected bool IsAnimationActive { get; set; }

        protected YieldInstruction ProcessShowContinueButton()
        {
            continueButtonGroup.gameObject.SetActive(true);
            continueButtonGroup.alpha = 0;
            Tweener tweener = continueButtonGroup.DOFade(1, 0.1f);
            return tweener.WaitForCompletion();
        }

        protected void HideContinueButton()
        {
            continueButtonGroup.gameObject.SetActive(false);
        }

        protected YieldInstruction ProcessShowFade(Sprite fade)
        {
            nextLevelFade.sprite = fade;
            nextLevelFade.gameObject.SetActive(true);
            nextLevelFade.color = new Color(1, 1, 1, 0);
            Tweener tweener = nextLevelFade.DOFade(1, 0.35f);
            return tweener.WaitForCompletion();
        }

        /// <summary>
        /// After fading out, the image is hidden and reset to transparent white, the same state
        /// ProcessShowFade starts from.
        /// </summary>
        protected YieldInstruction ProcessHideFade()
        {
            Tweener tweener = nextLevelFade.DOFade(0, 0.35f).OnComplete(() =>
            {
                nextLevelFade.gameObject.SetActive(false);
                nextLevelFade.color = new Color(1, 1, 1, 0);
            });
            return tweener.WaitForCompletion();
        }
    }
}
