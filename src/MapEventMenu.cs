/*
 * Dialog that describes one map event. The caller passes the event through SetEvent before Start
 * runs. Start then picks the matching localized text and sprite, and the OK button, the alternate
 * back button and Escape all close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class MapEventMenu : CommonMenu
    {
        [SerializeField]
        private Button buttonOk;
        [SerializeField]
        private Button altBackButton;
        [SerializeField]
        private Image eventImg;
        [SerializeField]
        private Text eventDesc;
        [SerializeField]
        private Sprite carnageSprite;
        [SerializeField]
        private Sprite boxesSprite;
        [SerializeField]
        private Sprite gasesSprite;
        [SerializeField]
        private Sprite superArmorSprite;

        private MapEvent currentEvent;

        /// <summary>
        /// Must be called before Start, because Start reads currentEvent only once; a later call
        /// does not change what is shown.
        /// </summary>
        public void SetEvent(MapEvent mapEvent)
        {
            currentEvent = mapEvent;
        }

        private void Start()
        {
            buttonOk.onClick.AddListener(OnButtonOkClicked);
            altBackButton.onClick.AddListener(OnButtonOkClicked);

            // Each known event sets both the localized description and its picture; None and any
            // other value leave the text and image as they are in the prefab.
            switch (currentEvent)
            {
                case MapEvent.Carnage:
                    eventDesc.text = LocalizationManager.Instance.Get("ui.event_carnage");
                    eventImg.sprite = carnageSprite;
                    break;
                case MapEvent.Boxes:
                    eventDesc.text = LocalizationManager.Instance.Get("ui.event_boxes");
                    eventImg.sprite = boxesSprite;
                    break;
                case MapEvent.ToxicGas:
                    eventDesc.text = LocalizationManager.Instance.Get("ui.event_gases");
                    eventImg.sprite = gasesSprite;
                    break;
                case MapEvent.SuperArmor:
                    eventDesc.text = LocalizationManager.Instance.Get("ui.event_superarmor");
                    eventImg.sprite = superArmorSprite;
                    break;
                case MapEvent.None:
                    break;
                default:
                    break;
            }
        }

        private void Update()
        {
            // Escape does the same as the OK button, so every way out goes through the one close
            // call.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnButtonOkClicked();
            }
        }

        private void OnButtonOkClicked()
        {
            // Closes by menu type through the manager, not by this instance.
            menuManager.CloseMenu<MapEventMenu>();
        }
    }
}
