/*
 * A Button variant that reports press and release through OnPressed and OnReleased, and plays the
 * squash-and-bounce scale on release rather than on press. The sequence is built once in Awake
 * with auto-kill off, restarted on each release and killed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace DeadShell
{
    public class UpdateSpaceshipButton : Button
    {
        /// <summary>
        /// Empty default handlers let both events fire with no subscribers.
        /// </summary>
        public event System.Action OnPressed = () => { };
        public event System.Action OnReleased = () => { };

        private Sequence feedbackSeq;

        protected override void Awake()
        {
            base.Awake();
            transition = Transition.None;
            feedbackSeq = DOTween.Sequence()
                .SetAutoKill(false)
                .Pause();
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
            OnPressed();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // The scale animation replays from the start on every release, even if the previous
            // one is still playing.
            base.OnPointerUp(eventData);
            feedbackSeq.Restart();
            OnReleased();
        }
    }
}
