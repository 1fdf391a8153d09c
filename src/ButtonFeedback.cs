/*
 * A Button that turns off Unity's built-in transition and instead plays a short squash-and-bounce
 * scale on each press, with an optional click sound. The sequence is built once in Awake, kept
 * alive, and restarted on every press.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace DeadShell
{
    public class ButtonFeedback : Button
    {
        private Sequence feedbackSeq;

        public bool useSoundFeedback = true;

        protected override void Awake()
        {
            base.Awake();

            transition = Transition.None;

            // Auto-kill is off and the sequence starts paused so Restart can replay it on every
            // press; OnDestroy kills it explicitly.
            feedbackSeq = DOTween.Sequence()
                .SetAutoKill(false)
                .Pause();
            // The scale dips to 0.9, overshoots to 1.05 and settles at 1.0, about 0.265 seconds in
            // all.
            feedbackSeq.Append(transform.DOScale(0.9f, 0.125f));
            feedbackSeq.Append(transform.DOScale(1.05f, 0.09f));
            feedbackSeq.Append(transform.DOScale(1.0f, 0.05f));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            feedbackSeq.Kill();
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (useSoundFeedback)
            {
                SoundManager.Instance.ButtonClick();
            }
            feedbackSeq.Restart();            
        }
    }
}
