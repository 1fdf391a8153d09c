using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// The panel of raid, upgrade and arsenal buttons shown over a selected mercenary; its label
    /// counts the perk upgrades the player's credits cover.
    /// </summary>
    public class MercActionsPanel : MonoBehaviour
    {
        [SerializeField]
        private NotificationLabel upgradeLabel;

        public void UpdateLabel(Mercenarie merc)
        {
            upgradeLabel.SetValue(merc.GetAvailableUpgradeCount());
        }
    }
}
