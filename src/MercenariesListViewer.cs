/*
 * Drives the mercenary list screen. Pressing an unlocked mercenary's icon remembers its type,
 * fills the actions panel and arsenal button, and shows a fade with a copy of the icon; pressing a
 * locked one shakes the goldbox instead. The raid and upgrade buttons then act on the remembered
 * type. A click on the fade closes the panel, and unlock and level-up events redraw the matching
 * icon. Init must supply the menu manager before Start runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class MercenariesListViewer : MonoBehaviour
    {
        [SerializeField]
        private SpriteHolder unitSpriteHolder;

        [SerializeField]
        private Button raidButton;

        [SerializeField]
        private Button upgradeButton;

        [SerializeField]
        private Image fade;

        [SerializeField]
        private Image selectedMercIcon;

        [SerializeField]
        private Button fadeButton;

        [SerializeField]
        private ArsenalButton arsenalButton;

        [SerializeField]
        private MercActionsPanel mercActionsPanel;

        [SerializeField]
        private GoldboxShaker goldboxShaker;

        [SerializeField]
        private List<MercIcon> mercIcons;

        private Mercenarie.MercType currentMercType;

        private IMenuManager menuManager;

        public void Init(IMenuManager manager)
        {
            menuManager = manager;
        }

        private void Start()
        {
            fadeButton.onClick.AddListener(OnFadePressed);
            raidButton.onClick.AddListener(OnRaidButtonClicked);
            upgradeButton.onClick.AddListener(OnUpgradeClicked);

            Singleton<Mercenaries>.Instance.OnUnlocked += OnMercUnlocked;
            Singleton<Mercenaries>.Instance.OnLevelUp += OnMercLevelUp;
            // menuManager comes from Init; without it this line throws and the icons below are
            // never set up.
            menuManager.MenuClosed += OnMenuClosed;

            var index = 0;

            // Icons are paired with mercenaries by position, so mercIcons needs at least as many
            // entries as GetAll returns; extra icons get no handler or data.
            foreach (var merc in Singleton<Mercenaries>.Instance.GetAll())
            {
                mercIcons[index].OnPressed += OnMercPressed;
                mercIcons[index++].Init(merc, merc.IsUnlocked);
            }
        }

        private void OnDestroy()
        {
            Singleton<Mercenaries>.Instance.OnUnlocked -= OnMercUnlocked;
            Singleton<Mercenaries>.Instance.OnLevelUp -= OnMercLevelUp;

            // Guarded because Init may not have run; the Mercenaries singleton is used without a
            // guard.
            if (menuManager != null)
            {
                menuManager.MenuClosed -= OnMenuClosed;
            }
        }

        private void OnMercPressed(Mercenarie.MercType mercType)
        {
            SoundManager.Instance.ButtonClick();
            // A locked mercenary leaves currentMercType unchanged, so the buttons keep the earlier
            // choice.
            if (!Singleton<Mercenaries>.Instance.IsUnlocked(mercType))
            {
                goldboxShaker.Shake();
                return;
            }

            currentMercType = mercType;

            // First throws if no icon carries this type.
            var mercIcon = mercIcons.First(m => m.MercenarieType == mercType);
            mercActionsPanel.UpdateLabel(Singleton<Mercenaries>.Instance.GetAll().First(m => m.Type == currentMercType));
            arsenalButton.Init(Singleton<GlobalInventory>.Instance.GetActualWeapon(currentMercType),
                Singleton<Mercenaries>.Instance.GetAll().First(m => m.Type == currentMercType), menuManager);
            fade.gameObject.SetActive(true);
            mercActionsPanel.gameObject.SetActive(true);

            // The name is "unit_", the lowercased type name and the level with no separator: a
            // type named Abc at level 3 gives "unit_abc3".
            selectedMercIcon.sprite =
                unitSpriteHolder.GetSprite(
                    "unit_" + mercType.ToString().ToLower() + Singleton<Mercenaries>.Instance.GetMerc(mercType).Level);
            selectedMercIcon.SetNativeSize();
            // The copy is laid over the pressed icon in world space. The panel then goes 42 units
            // above it, taking the copy's local coordinates, with z reset to 0.
            selectedMercIcon.transform.position = mercIcon.transform.position;
            mercActionsPanel.transform.localPosition = new Vector3(selectedMercIcon.transform.localPosition.x,
                selectedMercIcon.transform.localPosition.y + 42f, 0f);
        }


        private void OnMercUnlocked(Mercenarie.MercType merc)
        {
            var mercIcon = mercIcons.First(m => m.MercenarieType == merc);
            mercIcon.InitUnlocked(Singleton<Mercenaries>.Instance.GetMerc(merc));
        }

        private void OnMercLevelUp(Mercenarie.MercType merc)
        {
            var mercIcon = mercIcons.First(m => m.MercenarieType == merc);
            mercIcon.InitLevelUp(Singleton<Mercenaries>.Instance.GetMerc(merc));
        }

        /// <summary>
        /// Uses the last unlocked mercenary that was pressed. Before any press, currentMercType
        /// holds the enum's default value.
        /// </summary>
        private void OnRaidButtonClicked()
        {
            // Hides the panel before the raid menu opens, unlike the upgrade path.
            HideMercPanel();
            var raidMenu = menuManager.OpenMenu<RaidMenu>() as RaidMenu;
            raidMenu.SetMercenarie(Singleton<Mercenaries>.Instance.GetAll().First(m => m.Type == currentMercType));
        }

        private void OnUpgradeClicked()
        {
            // The actions panel stays open here; OnMenuClosed refreshes its label when this menu
            // closes, so upgrades made there show.
            var mercMenu = menuManager.OpenMenu<MercenarieMenu>() as MercenarieMenu;
            mercMenu.SetMerc(currentMercType);
        }

        private void OnFadePressed()
        {
            // Clicks while the fade is hidden are ignored and play no sound.
            if (!fade.gameObject.activeSelf)
            {
                return;
            }

            SoundManager.Instance.ButtonClick();

            HideMercPanel();
        }

        private void OnMenuClosed(CommonMenu menu)
        {
            // Menus of any other type leave the label as it is.
            if (menu is MercenarieMenu)
            {
                mercActionsPanel.UpdateLabel(
                    Singleton<Mercenaries>.Instance.GetAll().First(m => m.Type == currentMercType));
            }
        }

        private void HideMercPanel()
        {
            mercActionsPanel.gameObject.SetActive(false);
            fade.gameObject.SetActive(false);
        }
    }
}
