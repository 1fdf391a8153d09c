/*
 * Upgrade screen for one mercenary. SetMerc picks the mercenary before Start; Start wires the
 * buttons and the three perk icons, then selects the health perk. OnPerkClicked is the central
 * refresh: it rewrites the perk texts, moves the selection border and recomputes the upgrade
 * button from the perk's current level and the player's credits. A successful upgrade raises the
 * level through Mercenaries and spends credits. It then repeats that refresh and updates health,
 * quests, achievements, sound and effects.
 */
using Perks = GameplaySimulation.SimpleMercs.Perks;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class MercenarieMenu : CommonMenu
    {
        [SerializeField]
        private Image mercIcon;
        [SerializeField]
        private Image buyButtonBg;

        [SerializeField]
        private SpriteHolder mercSpHolder;

        [SerializeField]
        private PerkIcon healthPerk;
        [SerializeField]
        private PerkIcon armorPerk;
        [SerializeField]
        private PerkIcon critPerk;
        [SerializeField]
        private GameObject upgradeButtonGroup;
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private Button altBackButton;
        [SerializeField]
        private Button upgradeButton;
        [SerializeField]
        private Text mercenarieName;
        [SerializeField]
        private Text perkName;
        [SerializeField]
        private Text upgradeDesc;
        [SerializeField]
        private Text upgradeCost;
        [SerializeField]
        private Text upgradeValue;
        [SerializeField]
        private Text mercHealth;
        [SerializeField]
        private ArsenalButton arsenalButton;
        [SerializeField]
        private ParticleSystem upgradeParticleSystem;
        [SerializeField]
        private GameObject tutorialUpgrade;
        [SerializeField]
        private Sprite activeButtonBg;
        [SerializeField]
        private Sprite inactiveButtonBg;

        private Mercenarie currentMercenarie;
        /// <summary>
        /// The perk whose details and upgrade button are shown. It is set only in OnPerkClicked and
        /// used for every cost and level lookup.
        /// </summary>
        private Perks.PerkType currentPerk;

        /// <summary>
        /// Takes the first mercenary in the global list with this type; First throws if none
        /// matches. Must run before Start, which reads currentMercenarie.
        /// </summary>
        public void SetMerc(Mercenarie.MercType merc)
        {
            currentMercenarie = Mercenaries.Instance.GetAll().First(m => m.Type == merc);
        }

        private void Start()
        {
            backButton.onClick.AddListener(OnBackButtonClicked);
            altBackButton.onClick.AddListener(OnBackButtonClicked);
            upgradeButton.onClick.AddListener(OnUpgradeButtonClicked);
            healthPerk.OnPerkPressed += OnPerkClicked;
            armorPerk.OnPerkPressed += OnPerkClicked;
            critPerk.OnPerkPressed += OnPerkClicked;

            // The flag is saved before the hint is shown, so the upgrade tutorial appears only the
            // first time this menu opens with this saved preference.
            bool needTutorial = PlayerPrefs.GetInt("TutorialUpgrade.passed", 0) == 0;
            if (needTutorial)
            {
                PlayerPrefs.SetInt("TutorialUpgrade.passed", 1);
                tutorialUpgrade.SetActive(true);
            }

            // The icon fields do not match their perk types by name: armorPerk shows WeaponBonus
            // and critPerk shows SkillCooldown. GetCurrentPerkIcon and the border switch use the
            // same mapping.
            healthPerk.Init(Perks.PerkType.Health, currentMercenarie);
            armorPerk.Init(Perks.PerkType.WeaponBonus, currentMercenarie);
            critPerk.Init(Perks.PerkType.SkillCooldown, currentMercenarie);

            arsenalButton.Init(GlobalInventory.Instance.GetActualWeapon(currentMercenarie.Type), currentMercenarie, menuManager, null);

            mercenarieName.text = LocalizationManager.Instance.Get("class." + currentMercenarie.Type.ToString().ToLower());
            // The sprite key joins the lower-cased type and the level, e.g. a type X at level 2
            // gives "unit_x2".
            mercIcon.sprite = mercSpHolder.GetSprite("unit_" + currentMercenarie.Type.ToString().ToLower() + currentMercenarie.Level.ToString());
            mercIcon.SetNativeSize();

            UpdateHealth();

            // Selecting Health here fills the perk texts and the upgrade button, so the screen
            // opens with that perk chosen.
            OnPerkClicked(Perks.PerkType.Health);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonClicked();
            }
        }

        private void UpdateUpgradeButton()
        {
            // At the perk's maximum level the upgrade controls are hidden. Otherwise the cost is
            // the Costs entry for this perk at the current level index, e.g. level 0 uses
            // Costs[perk][0].
            if (currentMercenarie.PerkLevels[currentPerk] == Perks.Instance.GetPerkMaxLevel(currentPerk))
            {
                upgradeButtonGroup.gameObject.SetActive(false);
            }
            else
            {
                int actualUpgradeCost = Perks.Instance.Costs[currentPerk][currentMercenarie.PerkLevels[currentPerk]];

                upgradeButtonGroup.gameObject.SetActive(true);
                // Only swaps the background sprite to show whether the cost is affordable; the
                // button stays clickable and OnUpgradeButtonClicked checks credits again.
                UpdateButtonState(Credits.Instance.Value >= actualUpgradeCost);

                upgradeCost.text = actualUpgradeCost.ToString();
            }
        }

        private void OnPerkClicked(Perks.PerkType perk)
        {
            if (perk == Perks.PerkType.Health)
            {
                perkName.text = LocalizationManager.Instance.Get("perk.health");
                upgradeDesc.text = LocalizationManager.Instance.Get("perk.health.desc");
                upgradeValue.text = " +" + Perks.Instance.GetActualValue(perk, currentMercenarie.PerkLevels[perk]) + " " + LocalizationManager.Instance.Get("ui.upgrade.pt");
            }

            if (perk == Perks.PerkType.WeaponBonus)
            {
                perkName.text = LocalizationManager.Instance.Get("perk." + currentMercenarie.Type.ToString().ToLower() + "1");
                upgradeDesc.text = LocalizationManager.Instance.Get("perk." + currentMercenarie.Type.ToString().ToLower() + "1.desc");
                upgradeValue.text = " +" + Perks.Instance.GetActualValue(perk, currentMercenarie.PerkLevels[perk]) + " " + LocalizationManager.Instance.Get("ui.upgrade.pt");
            }

            if (perk == Perks.PerkType.SkillCooldown)
            {
                perkName.text = LocalizationManager.Instance.Get("perk." + currentMercenarie.Type.ToString().ToLower() + "2");
                upgradeDesc.text = LocalizationManager.Instance.Get("perk." + currentMercenarie.Type.ToString().ToLower() + "2.desc");
                // Percent formatting multiplies by 100 and keeps up to two decimals, so 0.125
                // shows as "12.5%".
                upgradeValue.text = currentMercenarie.SkillRepeatChance.ToString("##0.##%");
            }

            // currentPerk must be set before UpdateUpgradeButton below, which reads it to find the
            // level and cost.
            currentPerk = perk;

            healthPerk.SetBorder(false);
            armorPerk.SetBorder(false);
            critPerk.SetBorder(false);

            switch (perk)
            {
                case Perks.PerkType.Health:
                    healthPerk.SetBorder(true);
                    break;
                case Perks.PerkType.SkillCooldown:
                    critPerk.SetBorder(true);
                    break;
                case Perks.PerkType.WeaponBonus:
                    armorPerk.SetBorder(true);
                    break;
                default:
                    break;
            }
            UpdateUpgradeButton();
        }

        private void OnBackButtonClicked()
        {
            menuManager.CloseMenu<MercenarieMenu>();
        }

        private void OnUpgradeButtonClicked()
        {
            // The same maximum-level rule as the button refresh; a blocked icon also stops the
            // upgrade before any credits are checked.
            if (currentMercenarie.PerkLevels[currentPerk] == Perks.Instance.GetPerkMaxLevel(currentPerk))
            {
                return;
            }

            int actualUpgradeCost = Perks.Instance.Costs[currentPerk][currentMercenarie.PerkLevels[currentPerk]];


            PerkIcon actualPerkIcon = GetCurrentPerkIcon();
            if (actualPerkIcon.IsBlocked)
                return;

            if (Credits.Instance.Value >= actualUpgradeCost)
            {
                // The level is raised before credits are taken, using the cost read at the old
                // level. OnPerkClicked then reads the new level for the texts and the next cost.
                // E.g. at level 1 with Costs[perk][1] = 200 and 500 credits, 300 credits remain.
                Mercenaries.Instance.UpgradePerk(currentMercenarie.Type, currentPerk);
                Credits.Instance.Value -= actualUpgradeCost;

                OnPerkClicked(currentPerk);

                Quests.Instance.RegisterEvent(Quest.QtType.UpgradeMercenarie, 1);
                AchievManager.Instance.RegisterMercUpgrade();
                healthPerk.Refresh();
                armorPerk.Refresh();
                critPerk.Refresh();
                SoundManager.Instance.Upgrade();

                UpdateHealth();
                actualPerkIcon.WhiteFeedback();

                // Moves the particle effect onto the upgraded icon and restarts it from empty.
                upgradeParticleSystem.transform.position = actualPerkIcon.transform.position;
                upgradeParticleSystem.Clear(); 
                upgradeParticleSystem.Play();
            }
            else
            {
                // With too few credits, only a failure sound plays and nothing changes.
                SoundManager.Instance.MissAttack();
            }
        }

        private PerkIcon GetCurrentPerkIcon()
        {
            switch (currentPerk)
            {
                case Perks.PerkType.Health:
                    {
                        return healthPerk;
                    }
                case Perks.PerkType.SkillCooldown:
                    {
                        return critPerk;
                    }
                case Perks.PerkType.WeaponBonus:
                    {
                        return armorPerk;
                    }
            }
            return null;
        }

        private void UpdateHealth()
        {
            mercHealth.text = currentMercenarie.Health.ToString();
        }

        private void UpdateButtonState(bool active)
        {
            buyButtonBg.sprite = active ? activeButtonBg : inactiveButtonBg;
        }
    }
}
