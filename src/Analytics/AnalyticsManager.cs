/*
 * Forwards gameplay and purchase analytics calls from one scene-wide access point to a serialized
 * CommonProvider, and turns analytics off in Premium builds. Each public method repeats the same
 * Premium check before delegating, and Awake also deactivates the object in those builds, so no
 * provider call is made there.
 */
namespace DeadShell.Analytics
{
    using UnityEngine;
    using DeadShell.Analytics.AnalyticsProviders;

    public class AnalyticsManager : SingletonMonoBehaviour<AnalyticsManager>
    {
        /// <summary>
        /// Must be assigned in the inspector; every forwarding call outside Premium builds
        /// dereferences it.
        /// </summary>
        [SerializeField] private CommonProvider commonProvider;

        protected override void Awake()
        {
            // The base Awake logic runs before the Premium check, so it still runs in builds where
            // the object is then switched off.
            base.Awake();

            if (BuildConfiguration.Premium)
            {
                gameObject.SetActive(false);

                return;
            }
        }

        public void PurchaseEvent(string contentId, double price, string currency)
        { 
            // Deactivating a game object stops Unity callbacks but not direct method calls, so
            // each method checks Premium again before touching the provider.
            if (BuildConfiguration.Premium)
            {
                return;
            }

            commonProvider.PurchaseEvent(contentId, price, currency);
        }

        public void InitPurchaseEvent(string contentId, double price, string currency)
        { 
            if (BuildConfiguration.Premium)
            {
                return;
            }

            commonProvider.InitPurchaseEvent(contentId, price, currency);
        }

        public void ContentViewEvent(string contentId)
        {
            if (BuildConfiguration.Premium)
            {
                return;
            }

            commonProvider.ContentViewEvent(contentId);
        }

        public void LevelStartEvent(RaidData raidData)
        {
            if (BuildConfiguration.Premium)
            {
                return;
            }

            commonProvider.LevelStartEvent(raidData);
        }

        public void LevelEndEvent(bool isComplete, RaidData raidData)
        {
            if (BuildConfiguration.Premium)
            {
                return;
            }

            commonProvider.LevelEndEvent(isComplete, raidData);
        }

        public void TutorialCompletionEvent()
        {
            if (BuildConfiguration.Premium)
            {
                return;
            }

            commonProvider.TutorialCompletionEvent();
        }

        public void SpaceShipUpgradeEvent(int level)
        {
            if (BuildConfiguration.Premium)
            {
                return;
            }

            commonProvider.SpaceShipUpgradeEvent(level);
        }

        /// <summary>
        /// The index is passed through unchanged and selects an entry in the provider's
        /// interstitial placement table.
        /// </summary>
        public void sendAdsEvent(int index)
        {
            if (BuildConfiguration.Premium)
            {
                return;
            }

            commonProvider.sendAdsEvent(index);
        }

        public void sendAdsRVEvent(int index)
        {
            if (BuildConfiguration.Premium)
            {
                return;
            }

            commonProvider.sendAdsRVEvent(index);
        }
    }
}
