/*
 * Base for the game's menus. It stores the manager and blackboard passed to Init, and each time
 * the menu is enabled it fades in the background and plays a short scale bounce on the window.
 * Subclasses overriding Awake, OnEnable or OnDestroy need the base call, since the bounce sequence
 * is built in Awake and killed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class CommonMenu : MonoBehaviour
    {
        [SerializeField]
        private Transform window;

        [SerializeField]
        private bool animatedFade = true;
        
        [SerializeField]
        private bool animatedWindow = true;
        
        [SerializeField]
        private Image backgroundFade;

        protected IMenuManager menuManager;
        protected Blackboard blackboard;

        private Sequence openFeedbackSeq;

        /// <summary>
        /// True only during the frame in which Escape goes down.
        /// </summary>
        public bool IsBackButtonPressed
        {
            get { return Input.GetKeyDown(KeyCode.Escape); }
        }

        public virtual void Init(IMenuManager manager, Blackboard board)
        {
            menuManager = manager;
            blackboard = board;
        }

        protected virtual void Awake()
        {
            // Built once and paused, with auto-kill off so OnEnable can Restart it each time. From
            // the 1.1 start set in OnEnable, the window scales to 0.98 and then to 1.0, taking
            // 0.095 s for each step.
            openFeedbackSeq = DOTween.Sequence().SetAutoKill(false).Pause();
            openFeedbackSeq.Append(window.transform.DOScale(0.98f, 0.095f));
            openFeedbackSeq.Append(window.transform.DOScale(1.0f, 0.095f));
        }

        protected virtual void OnDestroy()
        {
            // Auto-kill is off, so the sequence is killed with the menu.
            openFeedbackSeq.Kill();
        }

        protected virtual void OnEnable()
        {
            if (animatedFade)
            {
                backgroundFade.color = new Color(1, 1, 1, 0);
                backgroundFade.DOFade(0.85f, 0.2f);
            }
            else
            {
                backgroundFade.color = new Color(1, 1, 1, 0.85f);
            }

            if (animatedWindow)
            {
                window.transform.localScale = new Vector3(1.1f, 1.1f, 1.0f);
                openFeedbackSeq.Restart();
            }
        }
    }
}
