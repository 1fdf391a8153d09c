/*
 * Spawns flying pickup and damage effects from fixed pools of inspector-assigned objects. Each
 * spawn method scans its pool in order and reuses the first object whose IsUsing is false,
 * activating it and calling its Init, which starts the flight. If every object is busy, the
 * request is dropped. Objects free themselves by clearing IsUsing when their flight ends, and
 * StopAllFlying forces that early.
 */
using UnityEngine;

namespace DeadShell
{
    public class FlyingObjsManager : MonoBehaviour
    {
        /// <summary>
        /// The pool sizes set in the inspector cap how many effects of each kind can fly at once.
        /// </summary>
        [SerializeField]
        FxFlyingCredits[] flyingCredits;
        [SerializeField]
        FxFlyingItem[] flyingItems;
        [SerializeField]
        FxFlyingText[] flyingText;
        [SerializeField]
        FxFlyingAmmo[] flyingAmmo;

        /// <summary>
        /// Covers the credits, item and ammo pools; objects in the text pool are left running.
        /// </summary>
        public void StopAllFlying()
        {
            foreach (FxFlyingCredits flyingobj in flyingCredits)
            {
                if (flyingobj.IsUsing)
                {
                    flyingobj.Stop();
                }
            }
            foreach (FxFlyingItem flyingobj in flyingItems)
            {
                if (flyingobj.IsUsing)
                {
                    flyingobj.Stop();
                }
            }
            foreach (FxFlyingAmmo flyingobj in flyingAmmo)
            {
                if (flyingobj.IsUsing)
                {
                    flyingobj.Stop();
                }
            }
        }

        public void SpawnCredits(Vector3 startPosition, int moneyCount)
        {
            foreach (FxFlyingCredits flyingobj in flyingCredits)
            {
                if (!flyingobj.IsUsing)
                {
                    // The object is activated before Init because Init starts a coroutine, and
                    // Unity cannot start a coroutine on an inactive object.
                    flyingobj.gameObject.SetActive(true);
                    flyingobj.Init(startPosition, moneyCount);
                    break;
                }
            }
        }

        public void SpawnItem(Vector3 startPosition, IngameItem.ItType itType)
        {
            foreach (FxFlyingItem flyingobj in flyingItems)
            {
                if (!flyingobj.IsUsing)
                {
                    flyingobj.gameObject.SetActive(true);
                    flyingobj.Init(startPosition, itType);
                    break;
                }
            }
        }

        public void SpawnText(Vector3 startPosition, int value, bool isCrit, bool isMiss)
        {
            foreach (FxFlyingText flyingobj in flyingText)
            {
                if (!flyingobj.IsUsing)
                {
                    flyingobj.gameObject.SetActive(true);
                    flyingobj.Init(startPosition, value, isCrit, isMiss);
                    break;
                }
            }
        }

        /// <summary>
        /// Credits spawn three coins at the drop position. Only the first carries the value from
        /// GetMoneyValue; the two extra coins pass 0.
        /// </summary>
        public void Spawn(IngameItem.ItKind itemKind, IngameItem.ItType itType, float finalX, float finalY)
        {
            if (itemKind == IngameItem.ItKind.Credits)
            {
                SpawnCredits(new Vector3(finalX, finalY), Singleton<Items>.Instance.GetMoneyValue(itType));
                SpawnCredits(new Vector3(finalX, finalY), 0);
                SpawnCredits(new Vector3(finalX, finalY), 0);
            }
            else
            {
                SpawnItem(new Vector3(finalX, finalY), itType);
            }
        }

        public void SpawnCredits(float finalX, float finalY)
        {
            SpawnCredits(new Vector3(finalX, finalY), 0);
            SpawnCredits(new Vector3(finalX, finalY), 0);
            SpawnCredits(new Vector3(finalX, finalY), 0);
        }

        /// <summary>
        /// If all ammo icons are in flight, the call does nothing, so fewer icons than requested
        /// may appear.
        /// </summary>
        public void SpawnAmmo(Vector3 startPosition, IngameItem.AmmoType ammoType)
        {
            foreach (FxFlyingAmmo flyingobj in flyingAmmo)
            {
                if (!flyingobj.IsUsing)
                {
                    flyingobj.gameObject.SetActive(true);
                    flyingobj.Init(startPosition, ammoType);
                    break;
                }
            }
        }

        /// <summary>
        /// Spawns min(ammoCount, 5) ammo icons, and always at least one, even when ammoCount is 0 or
        /// negative.
        /// </summary>
        public void SpawnAmmos(int ammoCount, float finalX, float finalY, IngameItem.AmmoType ammoType)
        {
            // For ammoCount 3, the checks for 5 and 4 fail and those for 3 and 2 pass, so with the
            // unconditional call three icons spawn. Any value above 5 still gives five.
            if (ammoCount >= 5)
            {
                SpawnAmmo(new Vector3(finalX, finalY), ammoType);
            }

            if (ammoCount >= 4)
            {
                SpawnAmmo(new Vector3(finalX, finalY), ammoType);
            }

            if (ammoCount >= 3)
            {
                SpawnAmmo(new Vector3(finalX, finalY), ammoType);
            }
            
            if (ammoCount >= 2)
            {
                SpawnAmmo(new Vector3(finalX, finalY), ammoType);
            }
            
            SpawnAmmo(new Vector3(finalX, finalY), ammoType);
        }
    }
}
