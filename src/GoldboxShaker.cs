/*
 * Shakes the goldbox sideways for half a second, ignoring new calls until the running shake
 * completes.
 */
using DG.Tweening;
using UnityEngine;

namespace DeadShell
{
    public class GoldboxShaker : MonoBehaviour
    {
        [SerializeField]
        private Transform goldbox;

        private bool isWorking;

        public void Shake()
        {
            if (isWorking)
            {
                return;
            }

            isWorking = true;

            // Strength only on x, 15 vibrations and randomness 0.
            goldbox.DOShakePosition(0.5f, new Vector3(10f, 0f, 0f), 15, 0f).OnComplete(delegate
            {
                isWorking = false;
            });
        }
    }
}
