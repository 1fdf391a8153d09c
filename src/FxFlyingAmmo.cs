/*
 * A pooled ammo icon that flies to destination along a random curve, then shrinks and hides
 * itself, returning to the pool.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DeadShell
{
    public class FxFlyingAmmo : CommonFxFlying
    {
        [SerializeField]
        UnityEngine.UI.Image icon;
        [SerializeField]
        SpriteHolder itemSpHolder;

        IngameItem.AmmoType itemType;

        public void Stop()
        {
            IsUsing = false;
            gameObject.SetActive(false);
        }

        public void Init(Vector3 startPosition, IngameItem.AmmoType ammoType)
        {
            itemType = ammoType;
            // The sprite is looked up by a key made from the lower-cased enum name.
            icon.sprite = itemSpHolder.GetSprite("icon_ammo_" + ammoType.ToString().ToLower());
            icon.SetNativeSize();
            Init(startPosition);
            StartCoroutine(ProcessFlying());
        }

        IEnumerator ProcessFlying()
        {
            // The flight lasts 0.32–0.48 s with a step of 0.05–0.07, which gives about 15 to 21
            // positions.
            yield return StartCoroutine(ProcessFlying(Random.Range(0.32f, 0.48f), Random.Range(0.05f, 0.07f)));

            transform.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.1f).OnComplete(() =>
            {
                IsUsing = false;
                gameObject.SetActive(false);
            });
        }
    }
}
