/*
 * A reusable card view that the Init overloads fill for a mercenary, location, item, credits,
 * weapon or monster; each overload sets CardType, sprites, text and stat bars, then the cover by
 * CardRarity. On enable, one click listener is attached. A click plays a type-specific sound, then
 * either slides the card out or, for reward cards, grants credits or ammo, spawns flying icons,
 * waits one second and slides out. OnDisable resets bars, shields, description, arsenal button,
 * scale and position so the same object can be filled again. CardRarity must be set before Init,
 * because UpdateCover reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

namespace DeadShell
{
    public class Card : MonoBehaviour
    {
        public enum CdType : byte
        {
            Mercenarie,
            Location,
            Item,
            Weapon,
            Monster,
            Credits
        }

        public enum Rarity : byte
        {
            Rare,
            Common
        }

        [SerializeField]
        private Image cover;
        [SerializeField]
        private Image mainImage;
        [SerializeField]
        private Text caption;
        [SerializeField]
        private Text desc;
        [SerializeField]
        private Image[] shields;
        [SerializeField]
        private NymericBar[] bars;
        [SerializeField]
        private Button button;
        [SerializeField]
        private SpriteHolder cardCoverSpriteHolder;
        [SerializeField]
        private SpriteHolder monsterSpriteHolder;
        [SerializeField]
        private SpriteHolder itemSpriteHolder;
        [SerializeField]
        private SpriteHolder locationSpriteHolder;
        [SerializeField]
        private SpriteHolder abilitySpriteHolder;
        [SerializeField]
        private SpriteHolder mercSpriteHolder;
        [SerializeField]
        private bool isMiniMode;
        [SerializeField]
        private FlyingObjsManager flyingObjsManager;
        [SerializeField]
        private ArsenalButton arsenalButton;

        /// <summary>
        /// Read only inside UpdateCover during Init, so changing it later does not change the cover
        /// until the next Init.
        /// </summary>
        public Card.Rarity CardRarity
        {
            get;
            set;
        }

        public Card.CdType CardType
        {
            get;
            private set;
        }

        private Monster.MnType monsterType;
        private Weapon.WpType weaponType;
        /// <summary>
        /// Set by the reward overloads and cleared on click and on disable, so a reward is granted
        /// at most once per showing.
        /// </summary>
        private bool rewardOnClick = false;
        private int rewardAmount;
        public bool nado = false;
        private IngameItem ammoBox;

        /// <summary>
        /// The sprite key is "unit_" plus the lowercased type name plus the level number. With
        /// showUpgrade, two green "+" bars show health and melee damage gains; otherwise a
        /// localized description is shown instead.
        /// </summary>
        public void Init(Mercenarie merc, bool showUpgrade)
        {
            string name = "unit_" + merc.Type.ToString().ToLower() + merc.Level;

            CardType = CdType.Mercenarie;

            mainImage.sprite = mercSpriteHolder.GetSprite(name);
            mainImage.SetNativeSize();
            caption.text = Singleton<LocalizationManager>.Instance.Get("class." + merc.Type.ToString().ToLower());
            if (showUpgrade)
            {
                bars[0].gameObject.SetActive(true);
                bars[0].Init("icon_health", "+" + merc.HealthDiff, new Color(0.72f, 0.97f, 0.09f, 1));
                bars[1].gameObject.SetActive(true);
                bars[1].Init("icon_ammo_melee", "+" + merc.AxeDamageDiff, new Color(0.72f, 0.97f, 0.09f, 1));
            } else
            {
                desc.gameObject.SetActive(true);
                desc.text = Singleton<LocalizationManager>.Instance.Get("ui.card.mercenarie");
            }

            UpdateCover("card_gold", "card_mercenarie");
        }

        public void Init(Location location)
        {
            string name = "sector" + location.Id + "_mini";

            // Uses the gold cover whatever the rarity. The image is reset to scale 1 because
            // OnDisable leaves full-size cards at scale 2.
            CardType = CdType.Location;

            mainImage.sprite = locationSpriteHolder.GetSprite(name);
            mainImage.SetNativeSize();
            mainImage.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            desc.gameObject.SetActive(true);
            caption.text = Singleton<LocalizationManager>.Instance.Get("mission." + location.Id + ".name");
            desc.text = Singleton<LocalizationManager>.Instance.Get("ui.card.locationdesc");

            UpdateCover("card_gold", "card_gold");
        }

        /// <summary>
        /// withReward marks an ammo item for pickup on click; non-ammo items ignore it.
        /// </summary>
        public void Init(IngameItem item, bool withReward = false)
        {
            caption.text = Singleton<LocalizationManager>.Instance.Get("item." + item.Type.ToString().ToLower());
            mainImage.sprite = itemSpriteHolder.GetSprite("item_" + item.Type.ToString().ToLower());
            mainImage.SetNativeSize();
            CardType = CdType.Item;

            // Medkits get a localized description and ammo items get a bar with their ammo value;
            // other kinds show only the image and caption.
            IngameItem.ItKind kind = IngameItem.GetItemKind(item.Type);
            if (kind == IngameItem.ItKind.Medkit)
            {
                desc.gameObject.SetActive(true);
                desc.text = Singleton<LocalizationManager>.Instance.Get("ui.card." + item.Type.ToString().ToLower() + "desc");
            }
            if (kind == IngameItem.ItKind.Ammo)
            {
                bars[0].gameObject.SetActive(true);
                bars[0].Init("icon_ammo_" + item.GetAmmoType().ToString().ToLower(), Singleton<Items>.Instance.GetAmmoValue(item.Type).ToString(), new Color(1,1,1,1));
                if (withReward)
                {
                    rewardOnClick = true;
                    // nado makes ShowArsenalButtonIfNeeded show the arsenal button for this box.
                    nado = true;
                    // The granted amount equals the value shown on the bar above, so the player
                    // gets what the card displays.
                    rewardAmount = Singleton<Items>.Instance.GetAmmoValue(item.Type);
                    ammoBox = item;
                }
            }
            
            UpdateCover("card_gold", "card_item");
        }

        /// <summary>
        /// Maps each ammo type to one weapon type; any unlisted type falls back to ScoutAxe.
        /// </summary>
        private Weapon.WpType getWpTypeFromAmmoType(IngameItem.AmmoType ammoType)
        {
            switch (ammoType)
            {
                case IngameItem.AmmoType.Melee:
                    return Weapon.WpType.ScoutAxe;
                case IngameItem.AmmoType.Fuel:
                    return Weapon.WpType.Chainsaw1;
                case IngameItem.AmmoType.PistolAmmo:
                    return Weapon.WpType.Pistol1;
                case IngameItem.AmmoType.Shrapnel:
                    return Weapon.WpType.Shotgun1;
                case IngameItem.AmmoType.ChaingunAmmo:
                    return Weapon.WpType.Chaingun1;
                case IngameItem.AmmoType.Rocket:
                    return Weapon.WpType.RocketLauncher1;
                case IngameItem.AmmoType.Plasma:
                    return Weapon.WpType.Bfg1;
                default:
                    return Weapon.WpType.ScoutAxe;
            }
        }

        /// <summary>
        /// withReward makes a click add the value to the player's credits before the card leaves.
        /// </summary>
        public void Init(int value, bool withReward = false)
        {
            if (withReward)
            {
                rewardOnClick = true;
                rewardAmount = value;
            }
            
            mainImage.sprite = itemSpriteHolder.GetSprite("credits3");
            mainImage.SetNativeSize();
            CardType = CdType.Credits;
            caption.text = Singleton<LocalizationManager>.Instance.Get("ui.card.credits");
            // ProcessOnButtonClicked aims the flying credits at this bar's icon, so bars[0] must
            // stay active for reward cards.
            bars[0].gameObject.SetActive(true);
            bars[0].Init("icon_credits", value, new Color(1, 1, 1, 1));
            UpdateCover("card_gold", "card_credits");
        }

        public void Init(Weapon weapon, Mercenarie currentMercenarie = null)
        {
            mainImage.sprite = itemSpriteHolder.GetSprite(weapon.Type.ToString().ToLower());
            mainImage.SetNativeSize();
            caption.text = Singleton<LocalizationManager>.Instance.Get("item." + weapon.Type.ToString().ToLower());
            // Stored for SoundFeedback. Unlike ArsenalCard, the ammo bar shows only capacity, not
            // inventory stock.
            weaponType = weapon.Type;
            CardType = CdType.Weapon;
            string ammo = weapon.AmmoCapacity.ToString();
            bars[0].gameObject.SetActive(true);
            bars[0].Init("icon_ammo_" + weapon.AmmoType.ToString().ToLower(), weapon.EndlessAmmo ? "999" : ammo, new Color(1, 1, 1, 1));
            bars[1].gameObject.SetActive(true);
            if (currentMercenarie != null && currentMercenarie.IsFavoriteWeapon(weapon.Type))
            {
                
                bars[1].Init("icon_damage", weapon.Damage + currentMercenarie.BonusDamage, new Color(0.72f, 0.97f, 0.09f, 1));
            } else
            {
                
                bars[1].Init("icon_damage", weapon.Damage, new Color(1,1,1,1));
            }

            UpdateCover("card_gold", "card_weapon");
        }

        public void Init(Monster monster)
        {
            mainImage.sprite = monsterSpriteHolder.GetSprite("unit_" + monster.Type.ToString().ToLower());
            mainImage.SetNativeSize();
            CardType = CdType.Monster;
            // Stored for SoundFeedback, which plays the sound of this monster's family.
            monsterType = monster.Type;
            caption.text = Singleton<LocalizationManager>.Instance.Get("monster." + monster.Type.ToString().ToLower());
            int index = 0;
            // One shield per ability, in order; the shields array needs at least as many entries
            // as the monster has abilities.
            foreach (Monster.AbilityType ability in monster.Abilities)
            {
                shields[index].gameObject.SetActive(true);
                shields[index++].sprite = abilitySpriteHolder.GetSprite("icon_ability_" + ability.ToString().ToLower());
            }
            int curRaidId = Singleton<PlayerProgressManager>.Instance.CurrentRaidId;
            bars[0].gameObject.SetActive(true);
            // Health and damage pass through DifficultyManager with the current raid id before
            // display.
            bars[0].Init("icon_health", Singleton<DifficultyManager>.Instance.ModifiedHealth(monster.Health, curRaidId), new Color(1, 1, 1, 1));
            bars[1].gameObject.SetActive(true);
            bars[1].Init("icon_damage", Singleton<DifficultyManager>.Instance.ModifiedDamage(monster.Damage, curRaidId), new Color(1, 1, 1, 1));
            UpdateCover("card_gold", "card_monster");
        }

        public void SoundFeedback()
        {
            // Monster and Weapon cards use fields that only their own Init sets, so the sound
            // matches the last Init of that kind.
            switch (CardType)
            {
                case CdType.Mercenarie:
                    SoundManager.Instance.ActivePerk();
                    break;
                case CdType.Credits:
                    SoundManager.Instance.MoneyGain();
                    break;
                case CdType.Item:
                    SoundManager.Instance.ReloadWeapon();
                    break;
                case CdType.Location:
                    SoundManager.Instance.QuestComplete();
                    break;
                case CdType.Monster:
                    SoundManager.Instance.MonsterDead(Monster.GetFamily(monsterType));
                    break;
                case CdType.Weapon:
                    SoundManager.Instance.WeaponAttack(weaponType);
                    break;
            }
        }
        
        private void UpdateCover(string rareCover, string commonCover)
        {
            cover.sprite = cardCoverSpriteHolder.GetSprite(CardRarity == Rarity.Rare ? rareCover : commonCover);
        }

        private void OnEnable()
        {
            // Mini cards never get a listener and so never react to clicks.
            if (!isMiniMode)
            {
                if (button != null)
                {
                    // The listener is added on each enable and removed on click or before the next
                    // add, so each showing accepts one click.
                    button.onClick.RemoveListener(OnButtonClicked);
                    button.onClick.AddListener(OnButtonClicked);
                }
            }
        }

        public void ShowArsenalButtonIfNeeded()
        {
            // Only ammo cards built with a reward set nado. The arsenal button is then set up in
            // box mode with no weapon, mercenary or menu manager, so it shows the box's ammo but
            // its Start adds no click handling.
            if (nado)
            {
                arsenalButton.gameObject.SetActive(true);
                arsenalButton.Init(null, null, null, ammoBox);
            }
        }

        private void OnDisable()
        {
            // Cleared so a card hidden before being clicked never pays out later.
            rewardOnClick = false;
            arsenalButton.gameObject.SetActive(false);
            if (desc != null)
            {
                desc.gameObject.SetActive(false);
            }
            
            if (!isMiniMode)
            {
                // Full-size cards go back to double scale; Init(Location) is the only overload
                // that sets it back to 1.
                mainImage.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
            }

            // Undoes the exit slide, which leaves the card at x = -150.
            transform.localPosition = new Vector3(0, 0, 0);

            foreach(Image item in shields)
            {
                item.gameObject.SetActive(false);
            }
            foreach (NymericBar item in bars)
            {
                item.gameObject.SetActive(false);
            }
        }

        #region ##### EVENTS #####

        private void OnButtonClicked()
        {
            if (button != null)
            {
                // Removed first so further clicks during the reward wait or the exit slide do
                // nothing.
                button.onClick.RemoveListener(OnButtonClicked);
            }
            SoundFeedback();
            if (rewardOnClick)
            {
                // Cleared before the coroutine starts, so the reward cannot be paid twice.
                rewardOnClick = false;
                StartCoroutine(ProcessOnButtonClicked());
                return;
            }
            else
            {
                transform.DOLocalMoveX(-150, 0.25f).OnComplete(() => gameObject.SetActive(false));
            }
        }
        private IEnumerator ProcessOnButtonClicked()
        {
            // Any card that is not Credits is treated as an ammo box here, so ammoBox must be set;
            // only Init(IngameItem) with withReward sets it.
            if (CardType == CdType.Credits)
            {
                Singleton<Credits>.Instance.Value += rewardAmount;
                // The flying icons target the first bar's icon: the bar's local position plus the
                // icon offset, then 45 units lower.
                float finalX = bars[0].gameObject.transform.localPosition.x + bars[0].getIconX();
                float finalY = bars[0].gameObject.transform.localPosition.y + bars[0].getIconY() - 45;
                flyingObjsManager.SpawnCredits(finalX, finalY);
                // The one-second wait lets the flying icons play before the card leaves.
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                Singleton<GlobalInventory>.Instance.AddAmmo(ammoBox.GetAmmoType(), rewardAmount);
                // The arsenal button animates from its displayed count to the new inventory total.
                arsenalButton.OnAmmoCntChanged(Singleton<GlobalInventory>.Instance.GetAmmo(ammoBox.GetAmmoType()),rewardAmount);
                float finalX = bars[0].gameObject.transform.localPosition.x + bars[0].getIconX();
                float finalY = bars[0].gameObject.transform.localPosition.y + bars[0].getIconY() - 45;
                flyingObjsManager.SpawnAmmos(rewardAmount, finalX, finalY, ammoBox.GetAmmoType());
                yield return new WaitForSeconds(1.0f);
            }
            // The card slides to x = -150 over a quarter second and deactivates, which triggers
            // OnDisable's reset.
            transform.DOLocalMoveX(-150, 0.25f).OnComplete(() => gameObject.SetActive(false));
        }

        #endregion
    }
}
