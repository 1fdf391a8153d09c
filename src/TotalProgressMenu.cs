/*
 * Screen of total progress statistics. Every time the menu is enabled, it tells each configured
 * StatPanel to refresh itself. The two back buttons and the Escape key all close it through
 * menuManager.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class TotalProgressMenu : CommonMenu
    {
        #region Variables

        [SerializeField] private Button backButton;
        [SerializeField] private Button altBackButton;
        [SerializeField] private List<StatPanel> statPanels;

        #endregion

        #region Unity methods

        private void Start()
        {
            backButton.onClick.AddListener(OnBackButtonClicked);
            altBackButton.onClick.AddListener(OnBackButtonClicked);
        }

        #endregion

        #region Unity methods

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonClicked();
            }
        }

        #endregion

        #region Handlers

        private void OnBackButtonClicked()
        {
            menuManager.CloseMenu<TotalProgressMenu>();
        }

        protected override void OnEnable()
        {
            // The base CommonMenu enable logic runs first, then the panels refresh. This way the
            // figures are recalculated on every reopen, not only once in Start.
            base.OnEnable();
            foreach (var statPanel in statPanels)
            {
                statPanel.UpdateState();
            }
        }

        #endregion
    }
}
