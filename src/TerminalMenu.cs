/*
 * Purchase dialog for either ammo of a given type or a health restore. A caller must run InitAmmo
 * or InitHeal first: these set the mode and fill in the description, icon, held count, cost and
 * button background. Buy compares the current cost with Credits and raises OnTerminalClosed(true)
 * when it is affordable, or plays a miss sound otherwise. The back buttons and Escape raise
 * OnTerminalClosed(false). The menu itself never deducts credits or grants the item; that is left
 * to the event subscriber.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class TerminalMenu : CommonMenu
    {
        #region Variables

        [SerializeField] private Button backButton;
        [SerializeField] private Button altBackButton;
        [SerializeField] private Button buyButton;
        [SerializeField] private Text desc;
        [SerializeField] private Text buyCost;
        [SerializeField] private Text availableCount;
        [SerializeField] private Image contentIcon;
        [SerializeField] private Image buyButtonBg;

        [SerializeField] private SpriteHolder itemSpHolder;

        [SerializeField] private Sprite activeButtonBg;
        [SerializeField] private Sprite inactiveButtonBg;

        private TerminalMode currentMode;
        private IngameItem.ItType currentAmmo;

        /// <summary>
        /// The empty default delegate lets the event be invoked with no subscribers without a null
        /// reference.
        /// </summary>
        public event Action<bool> OnTerminalClosed = delegate(bool a) { };

        #endregion

        public enum TerminalMode
        {
            Ammo,
            Health
        }

        #region Unity methods

        private void Start()
        {
            backButton.onClick.AddListener(OnBackButtonClicked);
            altBackButton.onClick.AddListener(OnBackButtonClicked);
            buyButton.onClick.AddListener(OnBuyButtonClicked);
        }

        #endregion

        #region Menu initializers

        public void InitAmmo(IngameItem.ItType ammoType)
        {
            currentMode = TerminalMode.Ammo;
            currentAmmo = ammoType;
            desc.text = Singleton<LocalizationManager>.Instance.Get("ui.terminal.buyammo");
            // The sprite key is "item_" plus the lower-cased enum name, so every ammo type needs a
            // matching sprite in itemSpHolder.
            contentIcon.sprite = itemSpHolder.GetSprite($"item_{currentAmmo.ToString().ToLower()}");
            // Resizes the image to the new sprite's pixel size, because icons can differ in size.
            contentIcon.SetNativeSize();
            availableCount.text = Singleton<Items>.Instance.GetAmmoValue(currentAmmo).ToString();
            UpdateButtonState(GetCurrentCost());
        }

        public void InitHeal()
        {
            currentMode = TerminalMode.Health;
            desc.text = Singleton<LocalizationManager>.Instance.Get("ui.terminal.restorehealth");
            contentIcon.sprite = itemSpHolder.GetSprite("item_medkit");
            contentIcon.SetNativeSize();
            // Health mode has no stock count, so the field left over from an earlier ammo view is
            // cleared.
            availableCount.text = string.Empty;
            UpdateButtonState(GetCurrentCost());
        }

        #endregion

        #region Unity methods

        private void Update()
        {
            // Update only runs while the menu is active, so Escape closes it only when it is
            // shown.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonClicked();
            }
        }

        #endregion

        #region Handlers

        private void OnBackButtonClicked()
        {
            OnTerminalClosed(false);
        }

        private void OnBuyButtonClicked()
        {
            int cost = GetCurrentCost();
            // An equal balance is enough: a cost of 50 with 50 credits closes with true.
            if (cost <= Singleton<Credits>.Instance.Value)
            {
                OnTerminalClosed(true);
            }
            else
            {
                SoundManager.Instance.MissAttack();
            }
        }

        #endregion

        #region Private methods

        private int GetCurrentCost()
        {
            // In Health mode currentAmmo is ignored, and the cost comes from the global heal cost
            // instead.
            return currentMode == TerminalMode.Ammo
                ? Singleton<AmmoTerminalData>.Instance.AmmoCosts[currentAmmo]
                : Singleton<GlobalParamsManager>.Instance.HealTerminalCost;
        }

        private void UpdateButtonState(int cost)
        {
            buyCost.text = cost.ToString();
            // Uses the same threshold as OnBuyButtonClicked, but it only changes the sprite: the
            // button stays clickable, and the click checks the cost again.
            buyButtonBg.sprite = Singleton<Credits>.Instance.Value < cost ? inactiveButtonBg : activeButtonBg;
        }

        #endregion
    }
}
