/*
 * Shows energy as a row of doll images and a countdown to the next refill. While the object is
 * enabled, both are redrawn from EnergyManager events. With endless energy the widget hides
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class EnergyStateUpdater : MonoBehaviour
    {
        [SerializeField]
        private Text timer;

        [SerializeField]
        private GameObject timerContainer;

        [SerializeField]
        private GameObject dollContainer;

        [SerializeField]
        private Image[] dolls;

        [SerializeField]
        private Sprite activeDollSprite;

        [SerializeField]
        private Sprite inactiveDollSprite;

        private void OnEnable()
        {
            // Returns before subscribing, and hiding the object runs OnDisable, which removes
            // handlers that were never added; C# events ignore such removals.
            if (PlayerProfile.EndlessEnergy)
            {
                OnEnergyDisabled();
                return;
            }

            // Draws the current count first, since the events only report later changes.
            UpdateDolls();

            Singleton<EnergyManager>.Instance.OnTimerUpdated += OnTimerUpdated;
            Singleton<EnergyManager>.Instance.OnEnergyAdded += OnEnergyAdded;
            Singleton<EnergyManager>.Instance.OnEnergySpend += OnEnergySpend;
            Singleton<EnergyManager>.Instance.OnEnergyDisabled += OnEnergyDisabled;
        }

        private void OnDisable()
        {
            Singleton<EnergyManager>.Instance.OnTimerUpdated -= OnTimerUpdated;
            Singleton<EnergyManager>.Instance.OnEnergyAdded -= OnEnergyAdded;
            Singleton<EnergyManager>.Instance.OnEnergySpend -= OnEnergySpend;
            Singleton<EnergyManager>.Instance.OnEnergyDisabled -= OnEnergyDisabled;
        }

        private void OnTimerUpdated(int secondsPassed)
        {
            // The countdown runs from SecondsInterval (1500) seconds. For example, secondsPassed
            // 1377 leaves 123 seconds, which shows as "02:03". Integer division floors the value.
            var min = (EnergyManager.SecondsInterval - secondsPassed) / 60;
            var minStr = min > 9 ? min.ToString() : "0" + min;
            var sec = (EnergyManager.SecondsInterval - secondsPassed) % 60;
            var secStr = sec > 9 ? sec.ToString() : "0" + sec;

            timer.text = minStr + ":" + secStr;
        }

        private void OnEnergyDisabled()
        {
            gameObject.SetActive(false);
        }

        private void OnEnergyAdded()
        {
            UpdateDolls();
        }

        private void OnEnergySpend()
        {
            UpdateDolls();
        }

        private void UpdateDolls()
        {
            // Doll i is lit when i + 1 <= Energy. With 5 dolls and Energy 2, dolls 0 and 1 get
            // activeDollSprite and dolls 2 to 4 get the inactive one. Energy above the doll count
            // lights them all.
            for (var i = 0; i < dolls.Length; ++i)
            {
                dolls[i].sprite = i + 1 <= Singleton<EnergyManager>.Instance.Energy
                    ? activeDollSprite
                    : inactiveDollSprite;
            }

            // A full bar shows 00:00 in place of a countdown; otherwise the text waits for the
            // next OnTimerUpdated.
            if (Singleton<EnergyManager>.Instance.IsEnergyFilled)
            {
                timer.text = "00:00";
            }
        }
    }
}
