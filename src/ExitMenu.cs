/*
 * Shows a confirmation dialog in one of two modes chosen by Init. Mode 0 asks to quit the
 * application, and any other value asks to end the current session and return to the main menu.
 * The mode lives in a static field, so every instance shares it and it keeps the last value passed
 * to Init. Cancel, the alternate back button and Escape all simply close the dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class ExitMenu : CommonMenu
    {
        [SerializeField] private Button exitButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button altBackButton;
        [SerializeField] private Text exitTitle;
        [SerializeField] private Text exitTxt;

        public void Init(int exT)
        {
            // Init has to run before the player presses Exit, because the exit handler reads this
            // field to choose between quitting and ending the session.
            exitType = exT;
            if(exitType == 0)
            {
                exitTitle.text = Singleton<LocalizationManager>.Instance.Get("ui.exitmenu.title");
                exitTxt.text = Singleton<LocalizationManager>.Instance.Get("ui.exitmenu.desc");
            } else
            {
                exitTitle.text = Singleton<LocalizationManager>.Instance.Get("ui.backmenu.title");
                exitTxt.text = Singleton<LocalizationManager>.Instance.Get("ui.backmenu.desc");
            }
        }

        private void Start()
        {
            exitButton.onClick.AddListener(OnExitButtonClicked);
            cancelButton.onClick.AddListener(OnCancelButtonClicked);
            altBackButton.onClick.AddListener(OnCancelButtonClicked);
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape))
                OnCancelButtonClicked();
        }

        private void OnExitButtonClicked()
        {
            if (exitType == 0)
                Application.Quit();
            else
            {
                menuManager.CloseMenu<ExitMenu>();
                // The dialog is closed first, then the session ends, then the main menu opens.
                GameManager.Instance.EndSession();
                menuManager.OpenMenu<MainMenu>();
            }
        }

        private void OnCancelButtonClicked()
        {
            if (exitType == 0) menuManager.CloseMenu<ExitMenu>();
            else
            {
                menuManager.CloseMenu<ExitMenu>();
            }
        }

        private static int exitType = 0;
    }
}
