/*
 * Plays a white full-screen fade that hides a battle load. It waits an optional 0.5 s, fades in
 * over 0.25 s and raises OnMiddleLoading while the screen is covered. It then holds 0.1 s, fades
 * out over 0.5 s and closes itself. Init must be called before Start runs for the pause flag to
 * take effect.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DeadShell.Analytics;

namespace DeadShell
{
    public class LoadingBattleMenu : CommonMenu
    {
        /// <summary>
        /// Starts with an empty handler, so raising it with no subscribers does not throw.
        /// </summary>
        public event Action OnMiddleLoading = () => { };
        [SerializeField] private Image fade;
        private bool pause = false;
        void Start()
        {
            StartCoroutine(ProcessShow());
        }

        public void Init(bool pauseOnShow)
        {
            pause = pauseOnShow;
        }

        private IEnumerator ProcessShow()
        {
            fade.color = new Color(1f, 1f, 1f, 0);
            if (pause)
            {
                // Both waits compare wall-clock DateTime and are checked once per fixed update.
                float waitTime = 0.5f;
                var startTime = DateTime.Now;
                while ((DateTime.Now - startTime).TotalSeconds <= waitTime) yield return new WaitForFixedUpdate();
            }
            var fadeTween = fade.DOFade(1f, 0.25f);
            yield return fadeTween.WaitForCompletion();
            // Listeners run while the fade is fully opaque, so whatever they change is hidden from
            // the player.
            OnMiddleLoading();
            var waitTime2 = 0.1f;
            var startTime2 = DateTime.Now;
            while ((DateTime.Now - startTime2).TotalSeconds <= waitTime2) yield return new WaitForFixedUpdate();
            fadeTween = fade.DOFade(0f, 0.5f);
            yield return fadeTween.WaitForCompletion();
            menuManager.CloseMenu<LoadingBattleMenu>();
        }
    }
}
