/*
 * Shows the ammo count and icons either for a mercenary's current weapon or, when no weapon is
 * given, for an ammo box, and animates the count when ammo changes. Init fills the display from
 * GlobalInventory. Init must run before Start for clicks and menu closings to be handled, because
 * Start only subscribes when a menu manager was stored. A click opens ArsenalMenu if the mercenary
 * has weapons, or else plays an empty-attack sound. Closing an ArsenalMenu reruns Init with the
 * inventory's actual weapon, so the button follows the new choice.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class ArsenalButton : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        [SerializeField]
        private Image weaponIcon;
        [SerializeField]
        private SpriteHolder weaponSpHolder;
        [SerializeField]
        private SpriteHolder ammoTypeSpriteHolder;
        [SerializeField]
        private Text ammoCount;
        [SerializeField]
        private Image ammoTypeIcon;

        public bool IsInitilized { get; private set; }

        /// <summary>
        /// Number currently on screen; the tween getter reads it so each new animation starts from
        /// what the player sees rather than from the inventory value.
        /// </summary>
        private int displayValue;
        private Tweener tween;
        private Mercenarie currentMercenarie;
        private IMenuManager menuManager;

        /// <summary>
        /// When currentWeapon is null, currentBox is read instead and must be non-null. Sprite keys
        /// are lowercased enum names, with an "icon_ammo_" prefix for the ammo icon and an "item_"
        /// prefix for box sprites.
        /// </summary>
        public void Init(Weapon currentWeapon, Mercenarie currentMerc, IMenuManager manager, IngameItem currentBox = null)
        {
            currentMercenarie = currentMerc;
            menuManager = manager;
            if (currentWeapon != null)
            {
                // Endless-ammo weapons show the text "999", while displayValue below still holds
                // the real inventory count.
                ammoCount.text = currentWeapon.EndlessAmmo ? "999": Singleton<GlobalInventory>.Instance.GetAmmo(currentWeapon.AmmoType).ToString();
                displayValue = Singleton<GlobalInventory>.Instance.GetAmmo(currentWeapon.AmmoType);
                ammoTypeIcon.sprite = ammoTypeSpriteHolder.GetSprite("icon_ammo_" + currentWeapon.AmmoType.ToString().ToLower());
                weaponIcon.sprite = weaponSpHolder.GetSprite(currentWeapon.Type.ToString().ToLower());
            } else
            {
                ammoCount.text = Singleton<GlobalInventory>.Instance.GetAmmo(currentBox.GetAmmoType()).ToString();
                displayValue = Singleton<GlobalInventory>.Instance.GetAmmo(currentBox.GetAmmoType());
                ammoTypeIcon.sprite = ammoTypeSpriteHolder.GetSprite("icon_ammo_" + currentBox.GetAmmoType().ToString().ToLower());
                weaponIcon.sprite = weaponSpHolder.GetSprite("item_" + currentBox.Type.ToString().ToLower()); 
            }
            
            weaponIcon.SetNativeSize();
            this.IsInitilized = true;
        }

        /// <summary>
        /// Any running tween is killed first so two animations never write the text at once.
        /// </summary>
        public void OnAmmoCntChanged(int newValue, int delta)
        {
            if (this.tween != null)
            {
                this.tween.Kill();
            }

            // A change of at most 1 is written directly. Larger changes count from displayValue to
            // newValue over one second with a cubic ease-out, so going from 10 to 40 rises fast
            // and then slows.
            if (Mathf.Abs(newValue - displayValue) <= 1)
            {
                SetText(newValue);
            }
            else
            {
                // OnKill clears the field when the tween is killed, so the null check above never
                // acts on a stale tween.
                tween = DOTween.To(() => displayValue, (v) => SetText(v), newValue, 1.0f).SetEase(Ease.OutCubic).OnKill(() => tween = null);
            }
        }

        private void SetText(int newValue)
        {
            displayValue = newValue;
            ammoCount.text = newValue.ToString();
        }

        /// <summary>
        /// Does nothing before the first Init. Afterwards it reloads from the mercenary's actual
        /// weapon and passes no box.
        /// </summary>
        public void UpdateInfo()
        {
            if (IsInitilized)
            {
                Init(Singleton<GlobalInventory>.Instance.GetActualWeapon(currentMercenarie.Type), currentMercenarie, menuManager);
            }
        }

        #region ##### INITIALIZATION #####

        /// <summary>
        /// Listeners are attached only when Init ran earlier with a non-null manager; a button
        /// initialised with a null manager never reacts to clicks.
        /// </summary>
        private void Start()
        {
            if (menuManager != null)
            {
                button.onClick.AddListener(OnButtonClicked);
                menuManager.MenuClosed += OnMenuClosed;
            }
        }

        /// <summary>
        /// Uses the same condition as Start so it removes only what Start added. It also kills any
        /// tween so nothing writes to the Text after destruction.
        /// </summary>
        private void OnDestroy()
        {
            if (menuManager != null)
            {
                button.onClick.RemoveListener(OnButtonClicked);
                menuManager.MenuClosed -= OnMenuClosed;
            }

            if (tween != null)
            {
                tween.Kill();
            }
        }

        #endregion

        #region ##### EVENTS #####
        private void OnButtonClicked()
        {
            if (menuManager != null)
            {
                if (Singleton<GlobalInventory>.Instance.HaveWeapons(currentMercenarie.Type))
                {
                    // The opened menu is cast to ArsenalMenu and receives the mercenary through
                    // SetMerc.
                    ArsenalMenu menu = menuManager.OpenMenu<ArsenalMenu>() as ArsenalMenu;
                    menu.SetMerc(currentMercenarie);
                }
                else
                {
                    SoundManager.Instance.EmptyAttack();
                }
            }
        }

        private void OnMenuClosed(CommonMenu menu)
        {
            if (menuManager != null)
            {
                // Only an ArsenalMenu closing triggers a refresh; closings of other menus are
                // ignored.
                if (!(menu is ArsenalMenu))
                {
                    return;
                }
                Init(Singleton<GlobalInventory>.Instance.GetActualWeapon(currentMercenarie.Type), currentMercenarie, menuManager);
            }
        }

        #endregion
    }
}
