/*
 * Fills a weapon card from the weapon type: the sprite and localized name, an ammo bar showing
 * capacity over inventory stock, a damage bar, and a gold or plain cover chosen by the isRare
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class ArsenalCard : MonoBehaviour
    {
        [SerializeField]
        private Image cover;
        [SerializeField]
        private Image mainImage;
        [SerializeField]
        private Text caption;
        [SerializeField]
        private NymericBar damageBar;
        [SerializeField]
        private NymericBar ammoBar;
        [SerializeField]
        private SpriteHolder cardCoverSpriteHolder;
        [SerializeField]
        private SpriteHolder itemSpriteHolder;

        public void Init(Weapon weapon, bool isRare, Mercenarie currentMercenarie = null)
        {
            mainImage.sprite = itemSpriteHolder.GetSprite(weapon.Type.ToString().ToLower());
            mainImage.SetNativeSize();
            caption.text = Singleton<LocalizationManager>.Instance.Get("item." + weapon.Type.ToString().ToLower());
            // The text is capacity, then stock, so a capacity of 12 with 48 in the inventory reads
            // "12/48". Endless-ammo weapons show "999" instead.
            string ammo = weapon.AmmoCapacity + "/" + Singleton<GlobalInventory>.Instance.GetAmmo(weapon.AmmoType);
            ammoBar.Init("icon_ammo_" + weapon.AmmoType.ToString().ToLower(), weapon.EndlessAmmo ? "999" : ammo, new Color(1, 1, 1, 1));
            // Damage gets the mercenary's BonusDamage added, and is drawn green, only when the
            // weapon is that mercenary's favorite; otherwise the raw damage is drawn in white.
            if (currentMercenarie != null &&  currentMercenarie.IsFavoriteWeapon(weapon.Type))
            {
                    damageBar.Init("icon_damage", weapon.Damage + currentMercenarie.BonusDamage, new Color(0.72f, 0.97f, 0.09f, 1));
            } else
            {
                    damageBar.Init("icon_damage", weapon.Damage, new Color(1f, 1f, 1f, 1));
            }
            cover.sprite = cardCoverSpriteHolder.GetSprite(isRare ? "card_gold" : "card_weapon");
        }
    }
}
