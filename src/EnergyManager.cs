/*
 * Keeps a regenerating energy pool of up to six units, stored in PlayerPrefs as a count and the
 * time the current accrual interval began. The constructor loads that state and hooks OnUpdate to
 * GameManager.Updated, which converts elapsed whole intervals into energy and reports progress
 * through OnTimerUpdated. Spending, adding and refilling each save at once and raise their events.
 */
using System;
using UnityEngine;

namespace DeadShell
{
	public class EnergyManager : Singleton<EnergyManager>{
		
		public const int MaxEnergy = 6;
		/// <summary>
		/// Seconds needed to regain one unit.
		/// </summary>
		public const int SecondsInterval = 1500;
		
		public event Action<int> OnTimerUpdated = (s) => {};
		public event Action OnEnergySpend = () => {};
		public event Action OnEnergyAdded = () => {};
		public event Action OnEnergyDisabled = () => {};

		public EnergyManager()
		{
			Load();
			GameManager.Updated += OnUpdate;
		}

		/// <summary>
		/// Start of the interval now accruing toward the next unit; it is meaningful only while
		/// Energy is below MaxEnergy.
		/// </summary>
		private DateTime lastGainEnergyTime;

		public void Init(){}

		public int Energy { get; private set; }
		public bool IsEnergyFilled { get { return Energy == MaxEnergy; } }

		public void Disable() 
		{
			// Unhooking stops all regeneration and timer events; the endless flag also makes
			// GetSecondsToFillEnergy return 0.
			GameManager.Updated -= OnUpdate;
			PlayerProfile.EndlessEnergy = true;
			OnEnergyDisabled();
		}
		private void Load() 
		{
			Energy = PlayerPrefs.GetInt("EnergyManager.data1", MaxEnergy);
			string data2 = PlayerPrefs.GetString("EnergyManager.data2", string.Empty);
			// The timestamp is stored as the string form of DateTime.ToBinary. With no saved
			// value, the clock starts now.
			lastGainEnergyTime = string.IsNullOrEmpty(data2) ? System.DateTime.Now : System.DateTime.FromBinary(Convert.ToInt64(data2));
			OnUpdate();
		}
		private void Save() 
		{
			PlayerPrefs.SetInt("EnergyManager.data1", Energy);
			PlayerPrefs.SetString("EnergyManager.data2", lastGainEnergyTime.ToBinary().ToString());
		}

		public void Refill()
		{
			Energy = MaxEnergy;
			lastGainEnergyTime = DateTime.Now;
			Save();
			OnEnergyAdded();
			UpdateTimer();
		}
		public void DecreaseEnergy() 
		{
			if (Energy == 0) return;

			// Leaving the full state starts the accrual clock now, so time spent full does not
			// count toward the next unit.
			if (Energy == MaxEnergy)
				lastGainEnergyTime = DateTime.Now; 

			Energy = Mathf.Clamp(Energy - 1, 0, MaxEnergy);
			Save();
			OnEnergySpend();
		}
		public void IncreaseEnergy() 
		{
			if (Energy != MaxEnergy)
			{
				Energy++;
				if (Energy == MaxEnergy)
					lastGainEnergyTime = DateTime.Now;
				Save();
				OnEnergyAdded();
			}
		}

		private void OnUpdate()
		{
			if (Energy == MaxEnergy) return;

			int secondsPassed = (int)(DateTime.Now - lastGainEnergyTime).TotalSeconds;

			if (secondsPassed >= SecondsInterval)
			{
				int energyGain = secondsPassed / SecondsInterval;
				// Carries the partial interval forward. Example: 3700 seconds passed gives 2 units
				// and 700 seconds left. The start time is then set 700 seconds back, which keeps
				// that progress.
				int secondsLeft = secondsPassed % SecondsInterval > 0 ? secondsPassed - energyGain * SecondsInterval : 0;

				// The clamp caps the pool at MaxEnergy when more intervals passed than units are
				// missing.
				Energy = Mathf.Clamp(Energy + energyGain, 0, MaxEnergy);
				lastGainEnergyTime = secondsLeft == 0 ? DateTime.Now : DateTime.Now.AddSeconds(-secondsLeft);
				Save();
				OnEnergyAdded();
			}

			UpdateTimer();
		}
		public int GetSecondsToFillEnergy()
		{
			if (PlayerProfile.EndlessEnergy || IsEnergyFilled)
				return 0;

			int secondsPassed = (int)(DateTime.Now - lastGainEnergyTime).TotalSeconds;
			// Example: Energy 3 with 600 seconds into the current interval gives 6 - 4 = 2 whole
			// intervals, so 2 × 1500 + 900 = 3900 seconds.
			int fullIntervalsLeft = MaxEnergy - (Energy + 1);
			return SecondsInterval * fullIntervalsLeft + (SecondsInterval - secondsPassed);
		}
		private void UpdateTimer()
		{
			int elapsedSeconds = 0;

			if (Energy != MaxEnergy)
			{
				// Reports seconds elapsed toward the next unit.
				int secondsPassed = (int)(DateTime.Now - lastGainEnergyTime).TotalSeconds;

				// After a long gap, only the remainder within the current interval is reported.
				if (secondsPassed >= SecondsInterval)
					secondsPassed = secondsPassed % SecondsInterval;

				elapsedSeconds = secondsPassed;
			}
			
			// Listeners receive 0 when energy is full.
			OnTimerUpdated(elapsedSeconds);
		}
	}
}
