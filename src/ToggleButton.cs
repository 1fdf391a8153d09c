/*
 * An on/off button that swaps its background sprite and localized caption with its state and
 * raises OnToggled after each click. Setting IsToggled from code refreshes the visuals but does
 * not raise OnToggled; only clicks do. The caption is reloaded whenever the language changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class ToggleButton : MonoBehaviour
    {
        /// <summary>
        /// The empty default handler lets OnToggled be invoked without a null check.
        /// </summary>
        public event System.Action OnToggled = () => { };

        [SerializeField]
        private Image background;
        [SerializeField]
        private Button button;
        [SerializeField]
        private Text caption;
        [SerializeField]
        private Sprite spriteOff;
        [SerializeField]
        private Sprite spriteOn;

        private bool isToggled;
        public bool IsToggled
        {
            get
            {
                return isToggled;
            }
            set
            {
                isToggled = value;
                Refresh();
            }
        }

        #region ##### INITIALIZATION #####

        private void Start()
        {
            button.onClick.AddListener(OnButtonClicked);
            Refresh();
            Singleton<LocalizationManager>.Instance.OnLangChanged += OnLangChanged;
        }

        private void OnDestroy()
        {
            Singleton<LocalizationManager>.Instance.OnLangChanged -= OnLangChanged;
        }

        #endregion

        #region ##### EVENTS #####

        private void OnButtonClicked()
        {
            // The state flips before OnToggled fires, so handlers read the new value.
            IsToggled = !IsToggled;
            OnToggled();
        }

        /// <summary>
        /// Only the caption changes with language; the key is "ui.settings.on" or
        /// "ui.settings.off". The sprite does not depend on language.
        /// </summary>
        private void OnLangChanged()
        {
            caption.text = Singleton<LocalizationManager>.Instance.Get("ui.settings" + (IsToggled ? ".on" : ".off"));
        }

        #endregion

        #region ##### PRIVATE #####

        private void Refresh()
        {
            background.sprite = IsToggled ? spriteOn : spriteOff;
            caption.text = Singleton<LocalizationManager>.Instance.Get("ui.settings" + (IsToggled ? ".on" : ".off"));
        }

        #endregion
    }
}
