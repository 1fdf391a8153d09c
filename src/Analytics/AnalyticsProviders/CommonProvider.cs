/*
 * Turns game events into a flat string of key=value pairs and reports them through
 * HeroCraftSDK.API.Analytics.Track. Each public event method builds a string-to-string dictionary
 * from its arguments, from PlayerProgressManager raid counters and from RaidData, then hands it to
 * SendEvent, which escapes separators and joins the pairs. Numbers are formatted with the
 * invariant culture. In Premium builds the component disables itself on Awake.
 */
using System.Collections.Generic;

namespace DeadShell.Analytics.AnalyticsProviders
{
    using UnityEngine;
    using System;
    using System.Text;
    using System.Globalization;

    public class CommonProvider : MonoBehaviour
    {
        [SerializeField] private string appsFlyerDeveloperKey;
        [SerializeField] private string androidPackageName;
        [SerializeField] private string iosAppId;

        /// <summary>
        /// Event and parameter names as they appear in the tracked payload; keys inside one
        /// dictionary must differ, since both the collection initializer and Add throw on a
        /// duplicate key.
        /// </summary>
        private const string PurchaseEventName = "purchase";
        private const string InitPurchaseEventName = "init_purchase";
        private const string ContentViewEventName = "content_view";
        private const string LevelStartEventName = "level_start";
        private const string LevelCompleteEventName = "level_complete";
        private const string LevelFailEventName = "level_fail";
        private const string LevelFarmStartEventName = "level_farm_start";
        private const string LevelFarmCompleteEventName = "level_farm_complete";
        private const string LevelFarmFailEventName = "level_farm_fail";
        private const string TutorialCompletionEventName = "tutorial_completion";
        private const string SpaceShipUpgradeEventName = "spaceship_upgrade";
        private const string ContentIdParamName = "content_id";
        private const string RevenueParamName = "revenue";
        private const string CurrencyParamName = "currency";
        private const string QuantityParamName = "quantity";
        private const string LevelParamName = "level";
        private const string LocationIdParamName = "location_id";
        private const string MonstersCountParamName = "monsters_count";
        private const string RoomsCountParamName = "rooms_count";
        private const string MonstersKilledParamName = "monsters_killed";
        private const string CreditsFoundParamName = "credits_found";
        private const string RoomsExploredParamName = "rooms_explored";
        private const string MercenarieTypeParamName = "mercenarie_type";
        private const string MercenarieLevelParamName = "mercenarie_level";
        private const string MercenariePerkTypeParamPrefix = "mercenarie_perk_";
        private const string MercenarieCurrentHealthParamName = "mercenarie_current_health";

        /// <summary>
        /// Interstitial events carry a type value picked from adsEvents by index, so
        /// sendAdsEvent(1) sends type=GameOverMenu; an index outside 0..3 throws
        /// IndexOutOfRangeException.
        /// </summary>
        private const string adsEvent = "Commercial_Interstitial";
        private string[] adsEvents = new string[] { "DailyRewardMenu", "GameOverMenu", "LevelCompleteMenu", "SpaceshipMenu" };
        /// <summary>
        /// Rewarded-video counterpart with valid indexes 0..2; for example sendAdsRVEvent(0) sends
        /// type=NoEnergyMenu.
        /// </summary>
        private const string adsRVEvent = "Commercial_Rewarded";
        private string[] adsRVEvents = new string[] { "NoEnergyMenu", "SecondLifeMenu", "WeaponPanel" };
        private const string TypeParamName = "type";

        /// <summary>
        /// Invariant formatting keeps a price of 4.99 as "4.99"; a culture with a decimal comma
        /// would give "4,99", which the separator escaping would then turn into "4_99".
        /// </summary>
        private readonly CultureInfo cultureInfo = CultureInfo.InvariantCulture;

        private void Awake()
        {
            if (BuildConfiguration.Premium)
            {
                gameObject.SetActive(false);

                return;
            }
        }

        public void PurchaseEvent(string contentId, double price, string currency)
        {
            // Quantity is always one and the level is the story raid counter, not the farm
            // counter, whichever kind of raid the player is in.
            var parameters = new Dictionary<string, string>
            {
                { ContentIdParamName, contentId },
                { RevenueParamName, price.ToString(cultureInfo) },
                { CurrencyParamName, currency },
                { QuantityParamName, "1" },
                { LevelParamName, Singleton<PlayerProgressManager>.Instance.CurrentRaidId.ToString(cultureInfo) }
            };

            SendEvent(false, PurchaseEventName, parameters);
        }

        public void InitPurchaseEvent(string contentId, double price, string currency)
        {
            var parameters = new Dictionary<string, string>
            {
                { ContentIdParamName, contentId },
                { RevenueParamName, price.ToString(cultureInfo) },
                { CurrencyParamName, currency },
                { QuantityParamName, "1" },
                { LevelParamName, Singleton<PlayerProgressManager>.Instance.CurrentRaidId.ToString(cultureInfo) }
            };

            SendEvent(true, InitPurchaseEventName, parameters);
        }

        public void ContentViewEvent(string contentId)
        {
            // Single-parameter events go through the overload that wraps the pair in a one-entry
            // dictionary.
            SendEvent(true, ContentViewEventName, ContentIdParamName, contentId);
        }

        public void LevelStartEvent(RaidData raidData)
        {
            // Farm raids and story raids keep separate counters, so the reported level comes from
            // whichever one matches the raid type.
            var raidId = raidData.IsFarm
                ? Singleton<PlayerProgressManager>.Instance.CurrentFarmRaidId
                : Singleton<PlayerProgressManager>.Instance.CurrentRaidId;

            var parameters = new Dictionary<string, string>
            {
                { LevelParamName, raidId.ToString(cultureInfo) },
                { LocationIdParamName, raidData.CurrentLocation.Id.ToString(cultureInfo) },
                { MercenarieTypeParamName, raidData.CurrentMerc.Type.ToString().ToLowerInvariant() },
                { MercenarieLevelParamName, raidData.CurrentMerc.Level.ToString(cultureInfo) },
            };

            // Each perk adds one key made of the prefix plus the perk's lower-cased enum name; two
            // perks yielding the same name would make Add throw.
            foreach (var perk in raidData.CurrentMerc.PerkLevels)
            {
                parameters.Add(MercenariePerkTypeParamPrefix + perk.Key.ToString().ToLowerInvariant(), perk.Value.ToString(cultureInfo));
            }

            var eventName = raidData.IsFarm ? LevelFarmStartEventName : LevelStartEventName;

            SendEvent(true, eventName, parameters);
        }

        public void LevelEndEvent(bool isComplete, RaidData raidData)
        {
            var raidId = raidData.IsFarm ? Singleton<PlayerProgressManager>.Instance.CurrentFarmRaidId : Singleton<PlayerProgressManager>.Instance.CurrentRaidId;
            // Picks one of four names from completion and raid type; for example isComplete false
            // on a farm raid gives level_farm_fail.
            var eventName = isComplete ? (raidData.IsFarm ? LevelFarmCompleteEventName : LevelCompleteEventName) : (raidData.IsFarm ? LevelFarmFailEventName : LevelFailEventName);

            // Health is read from the current avatar at the moment of the call, along with the
            // raid's counters.
            var parameters = new Dictionary<string, string>
            {
                { LevelParamName, raidId.ToString(cultureInfo) },
                { LocationIdParamName, raidData.CurrentLocation.Id.ToString(cultureInfo) },
                { MercenarieTypeParamName, raidData.CurrentMerc.Type.ToString().ToLowerInvariant() },
                { MercenarieLevelParamName, raidData.CurrentMerc.Level.ToString(cultureInfo) },
                { MonstersCountParamName, raidData.MonstersCount.ToString(cultureInfo) },
                { RoomsCountParamName, raidData.RoomsCount.ToString(cultureInfo) },
                { MonstersKilledParamName, raidData.MonstersKilled.ToString(cultureInfo) },
                { CreditsFoundParamName, raidData.MoneyGathered.ToString(cultureInfo) },
                { RoomsExploredParamName, raidData.RoomsExplored.ToString(cultureInfo) },
                { MercenarieCurrentHealthParamName, raidData.CurrentAvatar.CurrentHealth.ToString(cultureInfo) },
            };

            foreach (var perk in raidData.CurrentMerc.PerkLevels)
            {
                parameters.Add(MercenariePerkTypeParamPrefix + perk.Key.ToString().ToLowerInvariant(), perk.Value.ToString(cultureInfo));
            }

            SendEvent(true, eventName, parameters);
        }

        public void TutorialCompletionEvent()
        {
            SendEvent(true, TutorialCompletionEventName);
        }

        public void SpaceShipUpgradeEvent(int level)
        {
            SendEvent(true, SpaceShipUpgradeEventName, LevelParamName, level.ToString(cultureInfo));
        }

        private void SendEvent(bool needAPF, string eventName, string parameterName, string parameterValue)
        {
            SendEvent(needAPF, eventName, new Dictionary<string, string> { { parameterName, parameterValue } });
        }

        private void SendEvent(bool needAPF, string eventName, Dictionary<string, string> parameters = null)
        {
            // Null parameters stay null here, so parameterless events such as tutorial completion
            // pass a null parameter string to Track.
            string parametersStr = null;
            
            if (parameters != null)
            {
                var builder = new StringBuilder();

                // Pairs are written in the dictionary's enumeration order, each followed by a
                // comma; {content_id: gun, quantity: 1} builds "content_id=gun,quantity=1," before
                // the next step runs.
                foreach (var parameter in parameters)
                {
                    builder.AppendFormat(
                        "{0}={1},",
                        ReplaceSeparatorsSymbols(parameter.Key),
                        ReplaceSeparatorsSymbols(parameter.Value));
                }

                // Removes the comma left by the last pair; every caller passes either null or a
                // non-empty dictionary.
                builder = builder.Remove(builder.Length - 1, 1);

                parametersStr = builder.ToString();
            }

            HeroCraftSDK.API.Analytics.Track(eventName, parametersStr);
        }

        /// <summary>
        /// Replaces every '=' and ',' with '_' so a key or value cannot create extra pairs: "a=b,c"
        /// becomes "a_b_c". A null input throws, so every value must be non-null.
        /// </summary>
        private string ReplaceSeparatorsSymbols(string input)
        {
            var separators = new[] { '=', ',' };
            var outputSymbol = '_';
            foreach (var separator in separators)
            {
                input = input.Replace(separator, outputSymbol);
            }

            return input;
        }

        public void sendAdsEvent(int index)
        {
            SendEvent(true, adsEvent, TypeParamName, adsEvents[index]);
        }

        public void sendAdsRVEvent(int index)
        {
            SendEvent(true, adsRVEvent, TypeParamName, adsRVEvents[index]);
        }
    }
}
