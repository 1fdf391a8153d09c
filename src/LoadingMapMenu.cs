/*
 * Covers the switch from the world map into a raid. It logs the level start, shows the sector
 * background and fades in over 0.5 s. While the screen is covered it starts the session and
 * deactivates the world map, then holds 1 s, fades out and closes. If the raid data records a map
 * event, the event menu opens right after.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DeadShell.Analytics;

namespace DeadShell
{
    public class LoadingMapMenu : CommonMenu
    {
        [SerializeField] private Image levelBackground;
        [SerializeField] private SpriteHolder levelSpHolder;

        [SerializeField] private CanvasGroup canvasGroup;

        private ScreenManager screenManager;

        void Start()
        {
            screenManager = blackboard.GetObject<ScreenManager>();
            StartCoroutine(ProcessShow());
        }

        private IEnumerator ProcessShow()
        {
            var raidData = GameManager.Instance.GetRaidData();
            AnalyticsManager.Instance.LevelStartEvent(raidData);
            // The sprite name is the sector prefix plus the location id, so id 3 gives sector3.
            levelBackground.sprite = levelSpHolder.GetSprite("sector" + raidData.CurrentLocation.Id);
            canvasGroup.alpha = 0f;
            var fadeTween = canvasGroup.DOFade(1f, 0.5f);
            yield return fadeTween.WaitForCompletion();
            GameManager.Instance.StartSession();
            screenManager.DeactivateScreen<WorldMapScreen>();
            yield return new WaitForSeconds(1.0f);
            fadeTween = canvasGroup.DOFade(0f, 0.5f);
            yield return fadeTween.WaitForCompletion();
            // The loading menu is closed before the event menu is opened, and the event is passed
            // in after opening.
            menuManager.CloseMenu<LoadingMapMenu>();
            if (raidData.CurrentMapEvent != MapEvent.None)
            {
                MapEventMenu mapEventMenu = menuManager.OpenMenu<MapEventMenu>() as MapEventMenu;
                mapEventMenu.SetEvent(raidData.CurrentMapEvent);                
            }
        }
    }
}
