/*
 * Mirrors the spaceship's state on a map icon. It shows a progress bar and countdown while
 * exploring, a darkened ship sprite while busy, and a take-reward button when a reward is waiting.
 * It subscribes to the spaceship singleton's events in Start and removes every subscription in
 * OnDestroy. Init must supply the menu manager before any button is clicked.
 */
using System;

using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

using Perks = GameplaySimulation.SimpleMercs.Perks;
using Mercs = GameplaySimulation.SimpleMercs;

namespace DeadShell
{
	public class SpaceshipIcon : MonoBehaviour
	{
		[SerializeField]				private Button spaceshipNormalButton;
		[SerializeField]				private Button spaceshipTakeRewardButton;
		[SerializeField]				private Text timer;
		[SerializeField]				private GameObject bar;
		[SerializeField]				private Image spaceship;
		[SerializeField]				private SpriteHolder spaceshipSpHolder;
		private IMenuManager			menuManager;


		public void Init(IMenuManager manager)
		{
			menuManager = manager;
		}

		private void Start()
		{
			GameManager.Updated += OnUpdated;
			Singleton<Spaceship>.Instance.OnExplorationStarted		+= OnExplorationStarted;
			Singleton<Spaceship>.Instance.OnExplorationFinished		+= OnExplorationFinished;
			Singleton<Spaceship>.Instance.OnExplorationNeedTakeReward += OnExplorationNeedTakeReward;
			Singleton<Spaceship>.Instance.OnNextLevelGained			+= OnSpaceshipLevelGained;
			// Events fired before Start are missed, so the current state is applied by calling the
			// matching handler directly.
			if (Singleton<Spaceship>.Instance.State == Spaceship.SpaceshipState.Exploring)
			{
				OnExplorationStarted();
			}
			if (Singleton<Spaceship>.Instance.State == Spaceship.SpaceshipState.NeedTakeReward)
			{
				OnExplorationNeedTakeReward();
			}
			spaceshipNormalButton.onClick.AddListener(OnNormalSpaceshipButtonClicked);
			spaceshipTakeRewardButton.onClick.AddListener(OnTakeRewardlSpaceshipButtonClicked);
			// Picks the sprite for the current level; for example, level 3 uses
			// "spaceship_level_3".
			OnSpaceshipLevelGained();
		}
		
		private void OnDestroy()
		{
			GameManager.Updated -= OnUpdated;
			Singleton<Spaceship>.Instance.OnNextLevelGained			-= OnSpaceshipLevelGained;
			Singleton<Spaceship>.Instance.OnExplorationStarted		-= OnExplorationStarted;
			Singleton<Spaceship>.Instance.OnExplorationFinished		-= OnExplorationFinished;
			Singleton<Spaceship>.Instance.OnExplorationNeedTakeReward -= OnExplorationNeedTakeReward;
		}

		private void OnExplorationStarted()
		{
			bar.gameObject.SetActive(true);
			// Darkens the ship to grey 26/255, about 10% brightness, while it is away.
			spaceship.color = new Color(26.0f / 255.0f, 26.0f / 255.0f, 26.0f / 255.0f, 1);
		}
		
		private void OnExplorationFinished()
		{
			spaceshipTakeRewardButton.gameObject.SetActive(false);
			spaceship.color = new Color(1.0f, 1.0f, 1.0f, 1);
		}

		private void OnExplorationNeedTakeReward()
		{
			// The bar is hidden, but the ship stays dark until OnExplorationFinished restores full
			// white.
			bar.gameObject.SetActive(false);
			spaceship.color = new Color(26.0f/255.0f, 26.0f / 255.0f, 26.0f/255.0f, 1);
			spaceshipTakeRewardButton.gameObject.SetActive(true);
		}

		private void OnSpaceshipLevelGained()
		{
			spaceship.sprite = spaceshipSpHolder.GetSprite("spaceship_level_" + Singleton<Spaceship>.Instance.CurrentLevel);
		}

		private void OnNormalSpaceshipButtonClicked()
		{
			// The normal button opens the menu only while the ship is Free and no spaceship menu
			// is open.
			if (!menuManager.IsOpenedMenu<SpaceshipMenu>() && Singleton<Spaceship>.Instance.State == Spaceship.SpaceshipState.Free)
			{
				var spaceshipMenu = menuManager.OpenMenu<SpaceshipMenu>() as SpaceshipMenu;
				spaceshipMenu.NormalMode();
			}
		}

		private void OnTakeRewardlSpaceshipButtonClicked()
		{
			if (!menuManager.IsOpenedMenu<SpaceshipMenu>())
			{
				var spaceshipMenu = menuManager.OpenMenu<SpaceshipMenu>() as SpaceshipMenu;
				spaceshipMenu.TakeRewardMode();
			}
		}

		/// <summary>
		/// Runs on each GameManager.Updated, but only while exploring; time left is the finish time
		/// minus local DateTime.Now.
		/// </summary>
		private void OnUpdated()
		{
			if (Singleton<Spaceship>.Instance.State == Spaceship.SpaceshipState.Exploring)
			{
				var timeLeft = Singleton<Spaceship>.Instance.FinishExplorationTime - System.DateTime.Now;
				// Hours appear only when at least one remains: 1 h 5 m 9 s shows "01:05:09", and 5
				// m 9 s shows "05:09".
				timer.text = timeLeft.Hours > 0 ? string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds)
												: string.Format("{0:D2}:{1:D2}", timeLeft.Minutes, timeLeft.Seconds);
			}
		}
	}
}
