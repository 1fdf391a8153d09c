using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    /// <summary>
    /// Shows the back of a card; one tap removes its listener, scales the back to zero width, then
    /// reveals goToUnscale by scaling it back out.
    /// </summary>
    public class ReversedCard : MonoBehaviour
    {
        public Card goToUnscale;
        public Card.Rarity cardRarity;
        public bool nado;

        [SerializeField]
        private GameObject scalablePart;

        [SerializeField]
        private Button button;

        private void OnEnable()
        {
            scalablePart.transform.localScale = new Vector3(1f, 1f, 1f);
            // Re-added on every enable and removed on the first click or before the next add, so
            // each activation flips the card at most once.
            button.onClick.RemoveListener(OnButtonClicked);
            button.onClick.AddListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            button.onClick.RemoveListener(OnButtonClicked);
            // A rare card plays the gold card sound at half volume; every other rarity plays the
            // normal card sound.
            if (cardRarity == Card.Rarity.Rare)
            {
                SoundManager.Instance.GoldcardTouched();
            }
            else
            {
                SoundManager.Instance.CardTouched();
            }

            scalablePart.transform.DOScaleX(0f, 0.15f).OnComplete(delegate
            {
                goToUnscale.transform.DOScaleX(1f, 0.2f);
                gameObject.SetActive(value: false);
                goToUnscale.ShowArsenalButtonIfNeeded();
            });
        }
    }
}
