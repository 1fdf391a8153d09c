/*
 * Shows one mercenary's usable weapons as a swipeable row of three cards and lets the player
 * equip, unequip or sell the middle one. SetMerc must be called before Start, because Start builds
 * the list from currentMercenarie's inventory. InitWeapons fills weapons with the mercenary's
 * equipped weapon first and then the player's stock, and UpdateWeapons redraws the cards around
 * currentIndex. Swipes move content and, past a threshold, step currentIndex. The button handlers
 * change GlobalInventory, then keep equipedWeaponId and currentIndex in line with the list before
 * redrawing.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class ArsenalMenu : CommonMenu
    {
        /// <summary>
        /// Width of one card step. OnFlickEnded shifts content by this amount when the index
        /// changes, so the new middle card appears where it was already drawn.
        /// </summary>
        private const float DistanceBetweenElements = 106.0f;

        [SerializeField]
        private Button backButton;
        
        [SerializeField]
        private Button altBackButton;
        
        [SerializeField]
        private Button sellButton;

        [SerializeField]
        private Button showSellButton;
        
        [SerializeField]
        private Button equipButton;
        
        [SerializeField]
        private Text buttonTakeCaption;

        [SerializeField]
        private ArsenalCard leftCard;

        [SerializeField]
        private ArsenalCard middleCard;

        [SerializeField]
        private ArsenalCard rightCard;

        [SerializeField] 
        private Image borderShineLeft;
        
        [SerializeField] 
        private Image borderShineMiddle;
        
        [SerializeField] 
        private Image borderShineRight;

        [SerializeField]
        private Text currentPage;

        [SerializeField]
        private Text sellText;

        [SerializeField]
        private SwitchMenuScroll swipeHandler;

        [SerializeField]
        private Transform content;

        [SerializeField]
        private Image takeButtonIcon;

        [SerializeField]
        private Sprite takeButtonIconEquipSprite;

        [SerializeField]
        private Sprite takeButtonIconUnequipSprite;

        [SerializeField]
        private GameObject showSellContent;

        [SerializeField]
        private GameObject sellContent;
        
        private Mercenarie currentMercenarie;
        /// <summary>
        /// Holds one entry per weapon copy, with X as the position at build time and Y as the type.
        /// Only Y is read afterwards, so X is not renumbered when an entry is sold.
        /// </summary>
        private List<Pair<int, Weapon.WpType>> weapons;
        /// <summary>
        /// Index into weapons of the mercenary's equipped weapon, or -1 when none is equipped.
        /// </summary>
        private int equipedWeaponId;
        /// <summary>
        /// Index into weapons of the middle card, kept within 0..weapons.Count-1 by CanMoveLeft,
        /// CanMoveRight and the sell handler.
        /// </summary>
        private int currentIndex;

        /// <summary>
        /// Must be called before Start runs, since InitWeapons reads currentMercenarie.Type.
        /// </summary>
        public void SetMerc(Mercenarie merc)
        {
            currentMercenarie = merc;
        }

        private void Start()
        {
            swipeHandler.IsEnabled = true;
            swipeHandler.OnFlick += OnFlick;
            swipeHandler.OnFlickEnded += OnFlickEnded;
            backButton.onClick.AddListener(OnBackButtonClicked);
            altBackButton.onClick.AddListener(OnBackButtonClicked);
            equipButton.onClick.AddListener(OnEquipButtonClicked);
            sellButton.onClick.AddListener(OnSellButtonClicked);
            showSellButton.onClick.AddListener(OnShowSellButtonClicked);

            InitWeapons();
        }

        private void InitWeapons()
        {
            currentIndex = 0;
            int counter = 0;
            weapons = new List<Pair<int, Weapon.WpType>>();
            equipedWeaponId = -1;
            IEnumerable<Pair<Weapon.WpType, int>> playerWeapons = Singleton<GlobalInventory>.Instance.GetWeapons();
            var mercWeapons = Singleton<GlobalInventory>.Instance.GetAllWeapons(currentMercenarie.Type).ToList();
            // Only the first weapon the mercenary holds for which Weapon.IsAxe is false counts as
            // equipped. Each later one is moved back to the player's inventory, so the list starts
            // with a single equipped entry at index 0.
            bool equippedWeaponFound = false;
            foreach (var weapon in mercWeapons)
            {
                if (Weapon.IsAxe(weapon))
                {
                    continue;
                }
                
                if (equippedWeaponFound)
                {
                    Singleton<GlobalInventory>.Instance.RemoveWeapon(currentMercenarie.Type, weapon);
                    Singleton<GlobalInventory>.Instance.AddWeapon(weapon);
                }
                else
                {
                    equippedWeaponFound = true;
                    weapons.Add(new Pair<int, Weapon.WpType>(counter, weapon));
                    equipedWeaponId = counter++;
                }
            }
            
            // Each pair is a type and a count, expanded into that many entries so every copy gets
            // its own card; for example, (T, 2) after an equipped weapon adds entries 1 and 2.
            foreach (Pair<Weapon.WpType, int> pair in playerWeapons)
            {
                for (int i = 0; i < pair.Y; i++)
                {
                    if (Weapon.IsAxe(pair.X))
                    {
                        continue;
                    }
                    weapons.Add(new Pair<int, Weapon.WpType>(counter++, pair.X));
                }
            }

            // Both branches give 0, because an equipped weapon, when present, was added first.
            if (equipedWeaponId != -1)
            {
                currentIndex = equipedWeaponId;
            }
            else
            {
                currentIndex = 0;
            }

            UpdateWeapons();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonClicked();
            }
        }

        /// <summary>
        /// Redraws everything from weapons, currentIndex and equipedWeaponId, and collapses the
        /// sell confirmation back to its button. It indexes weapons[currentIndex], so it needs a
        /// non-empty list. Each card's definition is found with First, which throws if no weapon
        /// definition has that type.
        /// </summary>
        private void UpdateWeapons()
        {
            showSellContent.gameObject.SetActive(true);
            sellContent.gameObject.SetActive(false);
            
            middleCard.Init(Singleton<Weapons>.Instance.GetAll().First(w => w.Type == weapons[currentIndex].Y),
                Singleton<Cards>.Instance.IsRareWeapon(weapons[currentIndex].Y), currentMercenarie);
            borderShineMiddle.gameObject.SetActive(equipedWeaponId == currentIndex);
            
            buttonTakeCaption.text = " ";
            // The take button shows the unequip icon when the middle card is the equipped one, and
            // the equip icon otherwise.
            takeButtonIcon.sprite = equipedWeaponId == currentIndex ? takeButtonIconUnequipSprite : takeButtonIconEquipSprite;

            if (CanMoveLeft())
            {
                leftCard.gameObject.SetActive(true);
                bool leftRare = Singleton<Cards>.Instance.IsRareWeapon(weapons[currentIndex - 1].Y);
                leftCard.Init(Singleton<Weapons>.Instance.GetAll().First(w => w.Type == weapons[currentIndex - 1].Y),
                    leftRare, currentMercenarie);
                borderShineLeft.gameObject.SetActive(equipedWeaponId == currentIndex - 1);
            }
            else
            {
                leftCard.gameObject.SetActive(false);
            }

            if (CanMoveRight())
            {
                rightCard.gameObject.SetActive(true);
                bool rightRare = Singleton<Cards>.Instance.IsRareWeapon(weapons[currentIndex + 1].Y);
                rightCard.Init(Singleton<Weapons>.Instance.GetAll().First(w => w.Type == weapons[currentIndex + 1].Y),
                    rightRare, currentMercenarie);
                borderShineRight.gameObject.SetActive(equipedWeaponId == currentIndex + 1);
            }
            else
            {
                rightCard.gameObject.SetActive(false);
            }

            int sellPrice = Singleton<Weapons>.Instance.GetPriceByType(weapons[currentIndex].Y);
            sellText.text = sellPrice.ToString();
            // Shown 1-based, so index 2 of 5 entries reads 3/5.
            currentPage.text = (currentIndex + 1) + "/" + weapons.Count;
        }

        private void OnBackButtonClicked()
        {
            menuManager.CloseMenu<ArsenalMenu>();
        }

        /// <summary>
        /// Handles three cases. If the middle weapon is equipped, it goes back to the player. If
        /// nothing is equipped, it moves from the player to the mercenary. If another weapon is
        /// equipped, that one is returned first and then the middle one is given.
        /// </summary>
        private void OnEquipButtonClicked()
        {
            if (equipedWeaponId == currentIndex)
            {
                Singleton<GlobalInventory>.Instance.RemoveWeapon(currentMercenarie.Type, weapons[currentIndex].Y);
                Singleton<GlobalInventory>.Instance.AddWeapon(weapons[currentIndex].Y);
                equipedWeaponId = -1;
            }
            else if (equipedWeaponId == -1)
            {
                Singleton<GlobalInventory>.Instance.AddWeapon(currentMercenarie.Type, weapons[currentIndex].Y);
                Singleton<GlobalInventory>.Instance.RemoveWeapon(weapons[currentIndex].Y);
                equipedWeaponId = currentIndex;
            }
            else
            {
                Singleton<GlobalInventory>.Instance.RemoveWeapon(currentMercenarie.Type, weapons[equipedWeaponId].Y);
                Singleton<GlobalInventory>.Instance.AddWeapon(weapons[equipedWeaponId].Y);
                Singleton<GlobalInventory>.Instance.AddWeapon(currentMercenarie.Type, weapons[currentIndex].Y);
                Singleton<GlobalInventory>.Instance.RemoveWeapon(weapons[currentIndex].Y);
                equipedWeaponId = currentIndex;
            }

            SoundManager.Instance.ReloadWeapon();
            UpdateWeapons();
        }

        /// <summary>
        /// Takes the middle weapon out of whichever inventory holds it, credits its price and
        /// deletes its entry; the price is read before RemoveAt, while the entry still exists.
        /// </summary>
        private void OnSellButtonClicked()
        {
            if (equipedWeaponId == currentIndex)
            {
                Singleton<GlobalInventory>.Instance.RemoveWeapon(currentMercenarie.Type, weapons[currentIndex].Y);
                equipedWeaponId = -1;
            }
            else
            {
                Singleton<GlobalInventory>.Instance.RemoveWeapon(weapons[currentIndex].Y);
            }

            // add credits
            int price = Singleton<Weapons>.Instance.GetPriceByType(weapons[currentIndex].Y);


            // Entries after the removed one shift down, so an equipped index above it follows
            // them; for example, equipped 3 and selling 1 leaves it at 2. Selling the equipped
            // entry itself has already set it to -1.
            if (equipedWeaponId > currentIndex)
            {
                equipedWeaponId--;
            }

            weapons.RemoveAt(currentIndex);

            Singleton<Quests>.Instance.RegisterEvent(Quest.QtType.SellWeapons, 1);

            Singleton<Credits>.Instance.Value += price;

            // With no entries left there is no card to show, so the menu closes instead of
            // redrawing.
            if (weapons.Count == 0)
            {
                gameObject.SetActive(false);
                menuManager.CloseMenu<ArsenalMenu>();
            }
            else
            {
                // Selling the last entry leaves currentIndex one past the end, so it steps back;
                // for example, index 4 of 5 becomes 3 of 4.
                if (currentIndex == weapons.Count)
                {
                    currentIndex--;
                }

                UpdateWeapons();
            }
        }

        private void OnShowSellButtonClicked()
        {
            showSellContent.gameObject.SetActive(false);
            sellContent.gameObject.SetActive(true);
        }
        
        private void OnFlick(Vector2 currentPosition, Vector2 delta)
        {
            // Drags content with the finger, clamped to -75..75, which is less than one card step.
            content.localPosition = new Vector3(Mathf.Clamp(content.localPosition.x + delta.x, -75.0f, 75.0f), 0, 0);
        }

        /// <summary>
        /// A drag beyond 25 to the right shows the previous weapon, and one beyond -25 shows the
        /// next, if it exists. Content jumps one step the other way, so x = 60 becomes -46, then
        /// tweens to 0 over 0.3 s. Short drags, or drags at a list end, only tween back.
        /// </summary>
        private void OnFlickEnded()
        {
            if (content.localPosition.x > 25.0f && CanMoveLeft())
            {
                SoundManager.Instance.CardTouched();
                content.localPosition = new Vector3(content.localPosition.x - DistanceBetweenElements, 0, 0);
                currentIndex--;
                UpdateWeapons();
            }
            else if (content.localPosition.x < -25.0f && CanMoveRight())
            {
                SoundManager.Instance.CardTouched();
                content.localPosition = new Vector3(content.localPosition.x + DistanceBetweenElements, 0, 0);
                currentIndex++;
                UpdateWeapons();
            }

            if (content.localPosition.x != 0)
            {
                content.transform.DOLocalMoveX(0, 0.3f);
            }
        }

        private bool CanMoveRight()
        {
            return currentIndex < weapons.Count - 1;
        }

        private bool CanMoveLeft()
        {
            return currentIndex > 0;
        }
    }
}
