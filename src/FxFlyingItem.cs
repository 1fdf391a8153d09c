/*
 * A pooled item icon that flies to destination, then plays the pickup feedback and shrinks away,
 * freeing itself when the shrink finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DeadShell
{
    public class FxFlyingItem : CommonFxFlying
    {
        [SerializeField]
        UnityEngine.UI.Image icon;
        [SerializeField]
        SpriteHolder itemSpHolder;

        IngameItem.ItType itemType;

        public void Stop()
        {
            IsUsing = false;
            gameObject.SetActive(false);
        }

        public void Init(Vector3 startPosition, IngameItem.ItType itType)
        {
            itemType = itType;
            icon.sprite = itemSpHolder.GetSprite("item_" + itType.ToString().ToLower());
            icon.SetNativeSize();
            Init(startPosition);
            StartCoroutine(ProcessFlying());
        }

        IEnumerator ProcessFlying()
        {
            // Fixed timing: 0.1 s spread over 17 positions at a step of 0.06.
            yield return StartCoroutine(ProcessFlying(0.1f, 0.06f));

            // Medkits show a heal label at a fixed spot and play the medkit sound; every other
            // item kind plays the reload sound. ShowHeal takes y as its first argument, so the
            // label lands at x -56, y -103.
            if (IngameItem.GetItemKind(itemType) == IngameItem.ItKind.Medkit)
            {
                FxLabelManager.Instance.ShowHeal(-103f, -56f);
                SoundManager.Instance.UseMedkit();
            }
            else
            {
                SoundManager.Instance.ReloadWeapon();
            }

            transform.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.1f).OnComplete(() =>
            {
                IsUsing = false;
                gameObject.SetActive(false);
            });
        }
    }
}
