/*
 * Plays the shared button-click sound whenever the referenced Button is clicked; it subscribes in
 * Awake and unsubscribes in OnDestroy, so the listener lasts exactly as long as this component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class OnClickSound : MonoBehaviour
    {
        [SerializeField]
        private Button cashedButton;

        #region ##### INITIALIZATION #####

        private void Awake()
        {
            cashedButton.onClick.AddListener(OnBtnClicked);
        }

        private void OnDestroy()
        {
            cashedButton.onClick.RemoveListener(OnBtnClicked);
        }

        #endregion

        #region ##### EVENTS #####

        private void OnBtnClicked()
        {
            SoundManager.Instance.ButtonClick();
        }

        #endregion
    }
}
