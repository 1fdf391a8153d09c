/*
 * Picks the setup for the next raid. A slot-machine roll chooses a random unlocked location and
 * one monster per slot, and the roll is saved to PlayerPrefs so that reopening the menu shows it
 * again (InstSlots) instead of rolling anew (ProcessSlots). Rerolls cost credits at a price that
 * rises with each spin, taken from repeatSpinCost. StartRaid spends energy, builds RaidData from
 * the roll and the mercenary set by SetMercenarie, switches to the world map and clears the saved
 * roll. isSlotsActive stays set during a roll and blocks spinning, starting, the back button and
 * Escape.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

namespace DeadShell
{
	public class RaidMenu : CommonMenu
	{
		[SerializeField] private SpriteHolder levelSpriteHolder;
		[SerializeField] private Button spinButton;
		[SerializeField] private Button backButton;
        [SerializeField] private Button altBackButton;
		[SerializeField] private Button startRaidButton;
		[SerializeField] private Button startFarmRaidButton;
		[SerializeField] private List<RaidContentSlot> slots;
		[SerializeField] private GameObject spin;
		[SerializeField] private GameObject start;
		[SerializeField] private Text levelCaption;
		[SerializeField] private Text spinCost;
		[SerializeField] private Image levelBackground;
		[SerializeField] private Image levelFade;
		[SerializeField] private Image windowBackground;
		[SerializeField] private int[] repeatSpinCost;
		[SerializeField] private Color[] roomColors;

		private bool isSlotsActive;
		/// <summary>
		/// Id of the rolled location, 0 when none is saved. It indexes roomColors as lastLocation -
		/// 1, so ids start at 1.
		/// </summary>
		private int lastLocation;
		private int currentSpin;
		private List<Monster.MnType> lastMonsters = new List<Monster.MnType>();
		private Mercenarie currentMerc;
		private ScreenManager screenManager;

		/// <summary>
		/// The spin count indexes repeatSpinCost, clamped to the last entry. With {10, 20, 50},
		/// spins 0, 1 and 2 cost 10, 20 and 50, and every later spin costs 50.
		/// </summary>
		private int CurrentSpinCost
		{
			get { return (this.currentSpin >= this.repeatSpinCost.Length) ? this.repeatSpinCost[this.repeatSpinCost.Length - 1] : this.repeatSpinCost[this.currentSpin]; }
		}

		public void SetMercenarie(Mercenarie merc)
		{
			this.currentMerc = merc;
		}

		public void UpdateSlotMonsterNotification()
		{
			foreach (RaidContentSlot slot in slots)
			{
				slot.UpdateMonsterNotification();
			}
		}

		private void Start()
		{
			screenManager = blackboard.GetObject<ScreenManager>();
			spinButton.onClick.AddListener(OnSpinButtonClicked);
			backButton.onClick.AddListener(OnBackButtonClicked);
			altBackButton.onClick.AddListener(OnBackButtonClicked);
			startRaidButton.onClick.AddListener(OnStartRaidButtonClicked);
			startFarmRaidButton.onClick.AddListener(OnStartFarmRaidButtonClicked);
			Load();
			for (int i = 0; i < slots.Count; i++)
			{
				slots[i].Init(this, menuManager);
			}
			// A saved roll is restored without animation. Otherwise a fresh roll runs for free,
			// because currentSpin is only raised by the spin button.
			if (lastMonsters.Count > 0)
			{
				InstSlots();
			}
			else
			{
				StartCoroutine(ProcessSlots());
			}
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape closes only when no roll is running and neither the no-energy menu nor
				// the monster-info menu is open on top.
				if (isSlotsActive == false && menuManager.IsOpenedMenu<NoEnergyMenu>() == false &&
					menuManager.IsOpenedMenu<MonsterInfoMenu>() == false)
				{
					OnBackButtonClicked();
				}
			}
		}
		private IEnumerator ProcessSlots()
		{
			spin.gameObject.SetActive(false);
			start.gameObject.SetActive(false);
			startFarmRaidButton.gameObject.SetActive(false);
			backButton.gameObject.SetActive(false);
			isSlotsActive = true;
			levelFade.color = new Color(1f, 1f, 1f, 1f);
			windowBackground.color = new Color(1f, 1f, 1f, 1f);
			lastLocation = Locations.Instance.GetRandomUnlockedLocationId();
			lastMonsters.Clear();

			Location location = Locations.Instance.GetAll().First(l => l.Id == lastLocation);
			for (int i = 0; i < slots.Count; i++)
			{
				// The integer Range excludes its upper bound, so the value is 1 to 100. With an
				// UnknownMonsterChance of 25, rolls 1 to 25 make the slot Dolladacka, which is
				// 25%; a chance of 0 never does.
				int chance = UnityEngine.Random.Range(1, 101);
				bool hasDolladacka = location.UnknownMonsterChance > 0 && chance <= location.UnknownMonsterChance;
				Monster.MnType type = hasDolladacka == true ? Monster.MnType.Dolladacka : Monsters.Instance.GetRandomUnlockedMonster();
				lastMonsters.Add(type);
				// Slot i stops after (i + 1) * 0.6 s, so three slots stop at 0.6, 1.2 and 1.8 s.
				// This matches the 1.8 s title shuffle and the three 0.6 s waits below.
				StartCoroutine(slots[i].ProcessRotateIcons((i + 1) * .6f, type));
			}
			// Saved right after the roll, so the result persists before the animation has
			// finished.
			Save();
			StartCoroutine(ProcessChangeTitle(1.8f));
			SoundManager.Instance.SlotRotate(1.8f);
			for (int i = 0; i < 3; i++)
			{
				SoundManager.Instance.SlotSelected();
				float waitTime = .6f;
				DateTime startTime = DateTime.Now;
				// Each wait is measured in wall-clock time, polled once per fixed update.
				while ((DateTime.Now - startTime).TotalSeconds <= waitTime) { yield return new WaitForFixedUpdate(); }
			}
			levelCaption.text = LocalizationManager.Instance.Get("mission." + lastLocation + ".name");
			levelBackground.sprite = levelSpriteHolder.GetSprite("sector" + lastLocation + "_mini");
			// The roll ends only when the 0.25 s fade-out completes, and that is when
			// isSlotsActive is cleared.
			windowBackground.DOColor(roomColors[lastLocation - 1], .25f);
			levelFade.DOColor(new Color(levelFade.color.r, levelFade.color.g, levelFade.color.b, 0f), .25f).OnComplete(() =>
			{
				isSlotsActive = false;
			});
			InitUIElements();
			Save();
		}

		private void InstSlots()
		{
			spin.gameObject.SetActive(false);
			start.gameObject.SetActive(false);
			startFarmRaidButton.gameObject.SetActive(false);
			backButton.gameObject.SetActive(false);
			for (int i = 0; i < slots.Count; i++)
			{
				slots[i].SetMonster(lastMonsters[i]);
			}
			levelCaption.text = LocalizationManager.Instance.Get("mission." + lastLocation + ".name");
			levelBackground.sprite = levelSpriteHolder.GetSprite("sector" + lastLocation + "_mini");
			windowBackground.color = roomColors[lastLocation - 1];
			levelFade.color = new Color(1f, 1f, 1f, 0f);
			InitUIElements();
		}

		private void InitUIElements()
		{
			spinCost.text = CurrentSpinCost.ToString();
			// Spin is offered only when credits cover the current price. Farm raids are offered
			// only from the FarmMinLevel raid onward.
			spin.gameObject.SetActive(Credits.Instance.Value >= CurrentSpinCost);
			start.gameObject.SetActive(true);
            startFarmRaidButton.gameObject.SetActive(PlayerProgressManager.Instance.CurrentRaidId >= GlobalParamsManager.Instance.FarmMinLevel);
			backButton.gameObject.SetActive(true);
		}

		private IEnumerator ProcessChangeTitle(float duration)
		{
			float startTime = Time.fixedTime;

			while (Time.fixedTime - startTime <= duration)
			{
				// The caption cycles through random mission names for ids 1 to 10, changing every
				// 0.1 s, until the duration has passed.
				levelCaption.text = LocalizationManager.Instance.Get("mission." + UnityEngine.Random.Range(1, 11) + ".name");
				DateTime startTimer = DateTime.Now;
				while ((DateTime.Now - startTimer).TotalSeconds <= .1f) { yield return new WaitForFixedUpdate(); }
			}
		}

		private void OnSpinButtonClicked()
		{
			if (isSlotsActive == true)
				return;
			// The current price is paid before the counter rises, so the next spin shows the next
			// tier.
			Credits.Instance.Value -= CurrentSpinCost;
			currentSpin++;
			SoundManager.Instance.Spin();
			StartCoroutine(ProcessSlots());
		}

		private void OnBackButtonClicked()
		{
			if (isSlotsActive == true)
				return;
			menuManager.CloseMenu<RaidMenu>();
		}

		private void Save()
		{
			PlayerPrefs.SetInt("RaidMenu.data1", lastLocation);
			// Saved as the three monster type names joined by single spaces, or an empty string
			// when there is no roll. Load splits on spaces and parses entries 0 to 2 back as enum
			// names.
			PlayerPrefs.SetString("RaidMenu.data2", lastMonsters.Count > 0 ? lastMonsters[0] + " " + lastMonsters[1] + " " + lastMonsters[2] : string.Empty);
			PlayerPrefs.SetInt("RaidMenu.data3", currentSpin);
		}

		private void Load()
		{
			lastLocation = PlayerPrefs.GetInt("RaidMenu.data1", 0);
			currentSpin = PlayerPrefs.GetInt("RaidMenu.data3", 0);
			string monstersData = PlayerPrefs.GetString("RaidMenu.data2", string.Empty);
			lastMonsters.Clear();
			if (!string.IsNullOrEmpty(monstersData))
			{
				string[] data = monstersData.Split(new char[] { ' ' });
				lastMonsters.Add((Monster.MnType)Enum.Parse(typeof(Monster.MnType), data[0]));
				lastMonsters.Add((Monster.MnType)Enum.Parse(typeof(Monster.MnType), data[1]));
				lastMonsters.Add((Monster.MnType)Enum.Parse(typeof(Monster.MnType), data[2]));
			}
		}

		private void OnStartRaidButtonClicked()
		{
			StartRaid(false);
		}

		private void OnStartFarmRaidButtonClicked()
		{
			StartRaid(true);
		}
		
		private void StartRaid(bool isFarm)
		{
			if (isSlotsActive == true)
				return;

			// At zero energy, the no-energy menu opens instead, unless endless energy is on.
			if (EnergyManager.Instance.Energy == 0 && PlayerProfile.EndlessEnergy == false)
			{
				menuManager.OpenMenu<NoEnergyMenu>();
				return;
			}
			EnergyManager.Instance.DecreaseEnergy();
			Location location = Locations.Instance.GetAll().First(l => l.Id == lastLocation);
			List<Pair<float, Monster>> actualMonsters = new List<Pair<float, Monster>>();
			for (int i = 0; i < lastMonsters.Count; i++)
			{
				// A None slot becomes a random monster when the raid starts; every monster is
				// paired with 100f.
				if (lastMonsters[i] == Monster.MnType.None)
				{
					Monster.MnType type = Monsters.Instance.GetRandomMonster();
					actualMonsters.Add(new Pair<float, Monster>(100f, Monsters.Instance.GetAll().First(m => m.Type == type)));
				}
				else
				{
					actualMonsters.Add(new Pair<float, Monster>(100f, Monsters.Instance.GetAll().First(m => m.Type == lastMonsters[i])));
				}
			}
			GameManager.Instance.InitSession(new RaidData(location, currentMerc, actualMonsters, isFarm));
			WorldMapScreen screen = screenManager.ActivateScreen<WorldMapScreen>() as WorldMapScreen;
			WorldMapScreen.WorkMode mode = isFarm == true ? WorldMapScreen.WorkMode.StartFarmRaid : WorldMapScreen.WorkMode.StartRaid;
			screen.Init(mode, ("unit_" + currentMerc.Type.ToString().ToLower()) + currentMerc.Level);
			// The roll and the spin-price tier are reset and saved, so the next opening rolls anew
			// at the first price.
			lastLocation = 0;
			currentSpin = 0;
			lastMonsters.Clear();
			Save();
			menuManager.CloseMenu<RaidMenu>();
		}
	}
}
