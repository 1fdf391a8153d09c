/*
 * Offers two ways out of having no energy: a paid energy product bought through ShopHandler, and a
 * rewarded video that grants energy. The video option is shown only when VideoAds reports a free
 * video available. A success from either path closes the menu. The purchase and video handlers are
 * subscribed in Start and removed in OnDestroy.
 */
using AdService;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    /// <summary>
    /// Меню отсутствия энергии. 
    /// </summary>
    public class NoEnergyMenu : CommonMenu
    {        
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private Button altBackButton;
        [SerializeField]
        private Button freeEnergyButton;
        [SerializeField]
        private Button buyEnergyButton;
        [SerializeField]
        private GameObject freeEnergyGroup;

        /// <summary>
        /// Created in Start; its Purchase is called after each successful rewarded video.
        /// </summary>
        private VideoAds videoAds;

        private void Start()
        {
            backButton.onClick.AddListener(OnBackButtonClicked);
            altBackButton.onClick.AddListener(OnBackButtonClicked);
            freeEnergyButton.onClick.AddListener(OnFreeEnergyButtonClicked);
            buyEnergyButton.onClick.AddListener(OnBuyEnergyButtonClicked);

            ShopHandler.Instance.OnProductPurchased += OnProductPurchased;
            RewardedVideo.Ended += OnRewardedVideoEnded;

            InitFreeEnergyGroup();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ShopHandler.Instance.OnProductPurchased -= OnProductPurchased;
            RewardedVideo.Ended -= OnRewardedVideoEnded;
        }

        private void Update()
        {
            // Back is ignored while GameManager waits on a rewarded video, so the menu is not
            // closed while the video's result is still pending.
            if (IsBackButtonPressed && !GameManager.Instance.IsRewardVideoShowWaiting)
            {
                OnBackButtonClicked();
            }
        }

        private void InitFreeEnergyGroup()
        {
            // The free energy group is shown or hidden only once, by the availability check made
            // when the menu starts.
            videoAds = new VideoAds(VideoAdType.FreeEnergy, "NoEnergyMenu.data1", "NoEnergyMenu.data2", 3);
            freeEnergyGroup.SetActive(videoAds.FreeVideoAvailable());
        }

        private void OnBackButtonClicked()
        {
            menuManager.CloseMenu<NoEnergyMenu>();
        }

        private void OnFreeEnergyButtonClicked()
        {
            RewardedVideo.Show();
        }

        private void OnBuyEnergyButtonClicked()
        {
            ShopHandler.Instance.PurchaseProduct("com.herocraft.deadshell.energy");
        }

        /// <summary>
        /// Errors and other product IDs are ignored; only a successful energy purchase closes the
        /// menu.
        /// </summary>
        private void OnProductPurchased(string productID, bool hasErrors)
        {
            if (hasErrors)
                return;
            if (productID == "com.herocraft.deadshell.energy")
            {
                menuManager.CloseMenu<NoEnergyMenu>();
            }
        }

        private void OnRewardedVideoEnded(bool isSuccess)
        {
            if (!isSuccess)
                return;
            // Only a successful video counts. The view is recorded in videoAds, one energy
            // increase is granted, and then the menu closes.
            videoAds.Purchase();
            Singleton<EnergyManager>.Instance.IncreaseEnergy();
            menuManager.CloseMenu<NoEnergyMenu>();
        }       
    }
}
