/*
 * Shows the world map between raids: Init builds the layout for one of four modes and starts a
 * matching coroutine, which animates the merc icon. Start modes end by opening LoadingMapMenu;
 * completion modes end with a blackout, MainMenu and deactivating this screen. moveCount, kept in
 * PlayerPrefs, tracks where the current raid sits in its group of three, and the third completed
 * raid of a group scrolls the map and opens the skull's reward cards. The skull glow loops until a
 * coroutine kills it before leaving, and the statics currentFarmIndex and scullLevel carry values
 * between passes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DeadShell
{
	public class WorldMapScreen : CommonScreen
	{
		/// <summary>
		/// Given to Init; both switches in Init handle all four values.
		/// </summary>
		public enum WorkMode : byte
		{
			StartRaid = 0,
			CompleteRaid,
			StartFarmRaid,
			CompleteFarmRaid,
		}

		//Raids
		[SerializeField]
		private FxArrow actualRaidArrow;
		[SerializeField]
		private Image mercIcon;
		[SerializeField]
		private Image loadingFade;
		[SerializeField]
		private Transform backgroundsParent;
		[SerializeField]
		private Transform pointsParent;
		[SerializeField]
		private Transform buttonsParent;
		[SerializeField]
		private Transform farmButtonsParent;
		[SerializeField]
		private List<WorldMapBackground> backgrounds;
		[SerializeField]
		private List<Image> points;
		[SerializeField]
		private List<WorldMapLevelButton> buttons;
		[SerializeField]
		private ParticleSystem raidParticleSystem;
		[SerializeField]
		private Sprite normalPointSprite;
		[SerializeField]
		private Sprite startPointSprite;
		[SerializeField]
		private SpriteHolder mercSpriteHolder;

		// Skull
		[SerializeField]
		private Image shine;
		[SerializeField]
		private Image whitefade;
		[SerializeField]
		private List<ReversedCard> reversedCards;
		[SerializeField]
		private ObjectPool cardObjectPool;
		[SerializeField]
		private ArsenalButton  arsenalButton;
		[SerializeField]
		private Image scull;
		[SerializeField]
		private Image scull_glow;
		private Tweener scullTweener;
		/// <summary>
		/// Raid id whose button holds the skull; set by UpdateScullPosition, read by
		/// ProcessGetCards, and static so every instance shares it.
		/// </summary>
		private static int scullLevel = -1;

		private WorldMapScreen.WorkMode workMode;

		WorldMapController worldMapController;
		/// <summary>
		/// Index of the current raid within its group of three, 0 to 2; restored by Load and
		/// persisted by Save.
		/// </summary>
		int moveCount;

		/// <summary>
		/// Static so the farm button chosen while starting a farm raid is still known when Init
		/// runs again in CompleteFarmRaid mode.
		/// </summary>
		static private int currentFarmIndex;

		public void Init(WorkMode mode, string mercSpName)
		{
			// Load must come before the comparison below so moveCount holds the stored value.
			Load();
			worldMapController = new WorldMapController();
			this.workMode = mode;
			if (!String.IsNullOrEmpty(mercSpName))
			{
				mercIcon.sprite = mercSpriteHolder.GetSprite(mercSpName);
				mercIcon.SetNativeSize();
			}
			if (this.workMode != WorkMode.CompleteRaid)
			{
				worldMapController.TestCurrentPosition(PlayerProgressManager.Instance.CurrentRaidId);
				if (PlayerProgressManager.Instance.CurrentRaidId > 0)
				{
					// For example raid 5 gives (5 - 1) % 3 = 1, the second slot of its group;
					// raids 1, 4 and 7 give 0.
					int newMoveCount = (PlayerProgressManager.Instance.CurrentRaidId - 1) % 3;
					if (moveCount != newMoveCount)
					{
						moveCount = newMoveCount;
						Save();
					}
				}
			}
			UpdateBackgrounds();
			// In CompleteRaid the buttons and merc are built around CurrentRaidId - 1, the button
			// the coroutine then marks passed.
			int currentRaid = this.workMode == WorkMode.CompleteRaid ? PlayerProgressManager.Instance.CurrentRaidId - 1 : PlayerProgressManager.Instance.CurrentRaidId;
			RecheckButtons(currentRaid);
			UpdateMercPosition();
			switch (this.workMode)
			{
				case WorkMode.StartRaid:
				case WorkMode.StartFarmRaid:
				case WorkMode.CompleteFarmRaid:
					UpdateScullPosition(0);
					break;
				case WorkMode.CompleteRaid:
					UpdateScullPosition(-1);
					break;
			}
			scull_glow.gameObject.SetActive(true);
			scull_glow.color = new Color(1F, 1F, 1F, 0F);
			// The glow fades in over 0.5 seconds and back, forever; OnKill clears the field so the
			// later null checks skip a dead tween.
			scullTweener = scull_glow.DOFade (1F, 0.5F).SetLoops(-1, LoopType.Yoyo).OnKill(()=>	
				{
					scullTweener = null;
				});

			switch (this.workMode)
			{
				case WorkMode.StartRaid:
					menuManager.CloseMenu<MainMenu>();
					StartCoroutine(ProcessStartCurrent());
					break;
				case WorkMode.CompleteRaid:
					StartCoroutine(ProcessMoveToNextRaid());
					break;
				case WorkMode.StartFarmRaid:
					menuManager.CloseMenu<MainMenu>();
					StartCoroutine(ProcessStartFarmRaid());
					break;
				case WorkMode.CompleteFarmRaid:
					StartCoroutine(ProcessCompleteFarmRaid());
					break;
			}
		}

		private void Load()
		{
			// A stored value that is not a number makes Convert.ToInt32 throw; a missing key
			// leaves moveCount unchanged.
			string dataStr = PlayerPrefs.GetString("WorldMapMenu.data", string.Empty);
			if (!string.IsNullOrEmpty(dataStr))
			{
				moveCount = Convert.ToInt32(dataStr);
			}
		}

		private void Save()
		{
			PlayerPrefs.SetString("WorldMapMenu.data", moveCount.ToString());
		}

		private void Start()
		{
			arsenalButton.gameObject.SetActive(false);
			StartCoroutine(ProcessShowFade());
		}

		/// <summary>
		/// Reveals the map: the overlay starts fully opaque, fades out over half a second and is
		/// then switched off.
		/// </summary>
		IEnumerator ProcessShowFade()
		{
			loadingFade.gameObject.SetActive(true);
			loadingFade.color = new Color(1f, 1f, 1f, 1f);
			yield return loadingFade.DOFade(0f, 0.5f).WaitForCompletion();
			loadingFade.gameObject.SetActive(false);
		}

		IEnumerator ProcessShowBlackout()
		{
			loadingFade.gameObject.SetActive(true);
			loadingFade.color = new Color(1f, 1f, 1f, 0f);
			yield return loadingFade.DOFade(1f, 0.5f).WaitForCompletion();
		}

		private IEnumerator ProcessStartCurrent()
		{
			yield return new WaitForSeconds(1.5f);

			if (scullTweener != null)			
				scullTweener.Kill(false);			
			
			menuManager.OpenMenu<LoadingMapMenu>();
		}

		private IEnumerator ProcessMoveToNextRaid()
		{
			actualRaidArrow.gameObject.SetActive(false);
			// Finds the button for the raid just finished; the last button is never checked here.
			for (int i = 0; i < (buttons.Count - 1); i++)
			{
				if (buttons[i].IsActual(PlayerProgressManager.Instance.CurrentRaidId - 1))
				{
					SoundManager.Instance.LevelComplete();
					ShowParticles(buttons[i].transform.position);
					buttons[i].MakePassed();
					float waitTime = 0.75f;
					// Waits 0.75 seconds of DateTime.Now time, resuming after each physics step.
					DateTime startTime = DateTime.Now;
					while ((DateTime.Now - startTime).TotalSeconds <= waitTime)
					{
						yield return new WaitForFixedUpdate();
					}
					Save();
					// The third step of a group (moveCount 2) resets to 0 and scrolls the map with
					// a reward; otherwise the merc steps to the next button and, for example,
					// moveCount 0 becomes 1.
					if (moveCount == 2 && moveCount > 0)
					{
						moveCount = 0;
						Save();
						yield return StartCoroutine(ProcessAnimate());
					}
					else
					{
						moveCount++;
						Save();
						yield return StartCoroutine(ProcessMoveMercToNextRaid());
					}
					break;
				}
			}
			float waitTime2 = 1f;
			DateTime startTime2 = DateTime.Now;
			while ((DateTime.Now - startTime2).TotalSeconds <= waitTime2)
			{
				yield return new WaitForFixedUpdate();
			}

			if (scullTweener != null)			
				scullTweener.Kill(false);			
			
			// Not yielded: the blackout starts and LoadMainMenu runs in the same frame.
			StartCoroutine(ProcessShowBlackout());

			LoadMainMenu();
		}

		private void ShowParticles(Vector3 position)
		{
			raidParticleSystem.transform.position = position;
			raidParticleSystem.Clear();
			raidParticleSystem.Play();
		}

		/// <summary>
		/// Moves the merc icon in world space over one second to the button of CurrentRaidId,
		/// keeping that button locked during the move and marking it actual on arrival.
		/// </summary>
		IEnumerator ProcessMoveMercToNextRaid()
		{
			for (int i = 0; i < (buttons.Count - 1); i++)
			{
				if (buttons[i].IsActual(PlayerProgressManager.Instance.CurrentRaidId))
				{
					buttons[i].MakeLocked();
					Tweener tweener = mercIcon.transform.DOMove(buttons[i].transform.position, 1f, false);
					yield return tweener.WaitForCompletion();
					buttons[i].MakeActual();
					break;
				}
			}
		}

		IEnumerator ProcessAnimate()
		{
			float moveY = -300f;
			float duration = 1f;
			Vector3 backgroundsParentPos = backgroundsParent.localPosition;
			Vector3 pointsParentPos = pointsParent.localPosition;
			Vector3 buttonsParentPos = buttonsParent.localPosition;
			
			Transform scullParent = scull.transform.parent;
			// The skull, merc and glow move under buttonsParent, keeping their world positions, so
			// they scroll with the buttons.
			scull.transform.SetParent(buttonsParent, true);

			Transform mercParent = mercIcon.transform.parent;
			mercIcon.transform.SetParent(buttonsParent, true);

			Transform scull_glowParent = scull_glow.transform.parent;
			scull_glow.transform.SetParent(buttonsParent, true);

			// All three tweens run together for one second, so the sequential waits total about
			// one second.
			Tweener backgroundsTweener = backgroundsParent.DOLocalMoveY(moveY, duration, false);
			Tweener pointsTweener = pointsParent.DOLocalMoveY(moveY, duration, false );
			Tweener buttonsTweener = buttonsParent.DOLocalMoveY(moveY, duration, false);
			yield return backgroundsTweener.WaitForCompletion();
			yield return pointsTweener.WaitForCompletion();
			yield return buttonsTweener.WaitForCompletion();

			// Advances the controller by 180 and rebuilds the layout for it, then puts the parents
			// back at their saved positions, so the rebuilt map takes the place of the scrolled
			// one.
			worldMapController.MoveCurrentPosition(180);
			UpdateBackgrounds();
			RecheckButtons(PlayerProgressManager.Instance.CurrentRaidId);

			scull.transform.SetParent(scullParent, true);
			scull_glow.transform.SetParent(scull_glowParent, true);
			mercIcon.transform.SetParent(mercParent, true);
			backgroundsParent.localPosition = backgroundsParentPos;
			pointsParent.localPosition = pointsParentPos;
			buttonsParent.localPosition = buttonsParentPos;
			yield return StartCoroutine(ProcessMoveMercToNextRaid());

			// The skull is hidden while its cards are opened, then placed at the next group's
			// skull raid with its glow restarted.
			if (scullTweener != null)			
				scullTweener.Kill(false);			
			
			scull.gameObject.SetActive(false);
			yield return StartCoroutine(ProcessGetCards());
			UpdateScullPosition(0);
			scull_glow.gameObject.SetActive(true);
			scull_glow.color = new Color(1F, 1F, 1F, 0F);
			scullTweener = scull_glow.DOFade (1F, 0.5F).SetLoops(-1, LoopType.Yoyo).OnKill(()=>	
				{
					scullTweener = null;
				});
		}


		IEnumerator ProcessStartFarmRaid()
		{
			// Random.Range with ints excludes the maximum, so the index is a valid child when
			// there is at least one.
			currentFarmIndex = UnityEngine.Random.Range(0, farmButtonsParent.childCount);
			WorldMapLevelButton farmRaidButton = GetCurrentFarmRaidButton();
			farmRaidButton.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.75f);

			Tweener tweener = mercIcon.transform.DOMove(farmRaidButton.transform.position, 1f, false);
			yield return tweener.WaitForCompletion();

			yield return StartCoroutine(ProcessStartCurrent());
		}

		IEnumerator ProcessCompleteFarmRaid()
		{
			SoundManager.Instance.LevelComplete();
			ShowParticles(GetCurrentFarmRaidButton().transform.position);
			yield return new WaitForSeconds(0.75f);
			yield return mercIcon.transform.DOMove(GetCurrentRaidButton().transform.position, 1f, false).WaitForCompletion();
			yield return new WaitForSeconds(1f);

			if (scullTweener != null)			
				scullTweener.Kill(false);			
			
			StartCoroutine(ProcessShowBlackout());

			LoadMainMenu();
		}

		private void LoadMainMenu()
		{
			menuManager.OpenMenu<MainMenu>();
			screenManager.DeactivateScreen<WorldMapScreen>();
		}

		private WorldMapLevelButton GetCurrentFarmRaidButton()
		{
			return farmButtonsParent.GetChild(currentFarmIndex).GetComponent<WorldMapLevelButton>();
		}

		private WorldMapLevelButton GetCurrentRaidButton()
		{
			// List.Find returns the first button actual for CurrentRaidId, or null if none is.
			return buttons.Find((b)=>{return b.IsActual(PlayerProgressManager.Instance.CurrentRaidId);});
		}

		private void UpdateMercPosition()
		{
			// Places the merc without animation before the mode's coroutine runs; CompleteFarmRaid
			// uses the farm button chosen when the farm raid started.
			Vector3 position = Vector3.zero;
			switch (workMode)
			{
				case WorkMode.StartRaid:
				case WorkMode.StartFarmRaid:
					position = buttons.Find((b)=>{return b.IsActual(PlayerProgressManager.Instance.CurrentRaidId);}).transform.position;
					break;
				case WorkMode.CompleteRaid:
					position = buttons.Find((b)=>{return b.IsActual(PlayerProgressManager.Instance.CurrentRaidId - 1);}).transform.position;
					break;
				case WorkMode.CompleteFarmRaid:
					position = farmButtonsParent.GetChild(currentFarmIndex).position;
					break;
			}
			mercIcon.transform.position = position;
		}

		private void UpdateBackgrounds()
		{
			// Fixed counts: backgrounds needs at least 6 entries and points at least 4.
			for (int i = 0; i < 6; i++)
			{
				backgrounds[i].Init(worldMapController.Sections[i], worldMapController.CurrentPosition);
			}
			for (int i = 0; i < 4; i++)
			{
				points[i].sprite = worldMapController.Points[i].Position == 0 ? startPointSprite : normalPointSprite;
				// A point's y is its map position minus CurrentPosition, so a point at 360 with
				// CurrentPosition 180 sits at 180, and advancing the controller lowers every
				// point's y.
				points[i].transform.localPosition = new Vector3(0f, worldMapController.Points[i].Position - worldMapController.CurrentPosition, 0f);
			}
		}

		private void RecheckButtons(int currentRaidId)
		{
			int newCurrentRaidId = currentRaidId;
			for (int i = 0; i < 12; i++)
			{
				WorldMapObject location = worldMapController.Locations[i];
				// Buttons alternate sides by section: even sections sit at x 21, odd at x -39, and
				// y follows the location's position offset by 39.
				int section = location.Position / location.Width;
				buttons[i].transform.localPosition = new Vector3(section % 2 == 0 ? 21 : -39, location.Position + 39 - worldMapController.CurrentPosition, 0f);
				int raidId;
				// The first moveCount buttons get the raids before the current one and the rest
				// count upward from it: with currentRaidId 5 and moveCount 2 the ids run 3, 4, 5,
				// 6 and so on.
				if (i < moveCount)
				{
					raidId = currentRaidId - moveCount + i;
				}
				else
				{
					raidId = newCurrentRaidId;
					newCurrentRaidId++;
				}
				buttons[i].Init(raidId, currentRaidId);
			}
			// Every farm button is hidden, and only CompleteFarmRaid shows the one chosen earlier.
			for (int i = 0; i < farmButtonsParent.childCount; i++)
			{
				farmButtonsParent.GetChild(i).gameObject.SetActive(false);
			}
			if (workMode == WorkMode.CompleteFarmRaid)
			{
				farmButtonsParent.GetChild(currentFarmIndex).gameObject.SetActive(true);
			}
		}

		//Skull

		void UpdateScullPosition( int delta )
		{
			Vector3 position = Vector3.zero;
			// Rounds down to the group of three and adds 4: raid 5 with delta 0 gives (4 / 3) * 3
			// + 4 = 7; CompleteRaid passes -1 to use the finished raid, so CurrentRaidId 7 also
			// gives (5 / 3) * 3 + 4 = 7.
			scullLevel = ((PlayerProgressManager.Instance.CurrentRaidId - 1 + delta) / 3) * 3 + 4;

			position = buttons.Find ((b) => {	return b.IsActual (scullLevel);		}).transform.position;

			scull.transform.position = position;
			scull.gameObject.SetActive(true);
			scull_glow.transform.position = position;
		}

		/// <summary>
		/// Opens the skull reward with a spinning shine and a white flash, builds one card per map
		/// card of scullLevel through GetMapCard, and waits until every card is closed before
		/// returning them to the pool.
		/// </summary>
		IEnumerator ProcessGetCards()
		{ 
			List<Card>	tempCards = new List<Card>();
			SoundManager.Instance.GoldboxOpen();
			shine.gameObject.SetActive(true);
			shine.color = new Color(1F, 1F, 1F, 0F);
			shine.DOFade (1, 0.9F);
			shine.transform.localRotation = new Quaternion (0F, 0F, 0F, 1F);

			Tweener rotateTweener = shine.transform.DOLocalRotate (new Vector3 (0F, 0F, 180F), 3.8F).SetEase (Ease.Linear).SetLoops (-1, LoopType.Restart);


			yield return new WaitForSeconds(0.3f);
			whitefade.gameObject.SetActive(true);
			// Two yoyo loops fade the white in and out over 0.25 seconds each, then hide it; the
			// cards are set up while it is white.
			whitefade.DOFade(1, 0.25f).SetLoops(2, LoopType.Yoyo).OnComplete(()=>{whitefade.gameObject.SetActive(false);});
			yield return new WaitForSeconds(0.25f);

			// Cards are laid out in reverse so reversedCards[i] gets card i; needs at least cardsCount
			// reversed card slots.
			int cardsCount = MapCards.GetCardsCnt(scullLevel);
			for (int i = cardsCount - 1; i >= 0 ; i--)
			{ 
				Card card = GetMapCard(scullLevel, i);				
				card.transform.localScale = new Vector3(0, 1, 1);
				reversedCards[i].goToUnscale = card;
				reversedCards[i].cardRarity = card.CardRarity;
				reversedCards[i].gameObject.SetActive(true);
				tempCards.Add(card);
			}
			PlayerProgressManager.Instance.CurrentScullId = scullLevel;
			// Polls once per frame until every card's GameObject is inactive; with no cards the
			// loop ends after one frame.
			while (true)
			{
				bool isAllClosed = true;
				foreach (Card card in tempCards)
				{
					isAllClosed &= !card.gameObject.activeSelf;
				}
				yield return null;
				if (isAllClosed)
				{
					break;
				}
			}
			whitefade.gameObject.SetActive(true);
			whitefade.DOFade(1, 0.25f).SetLoops(2, LoopType.Yoyo).OnComplete(()=>{whitefade.gameObject.SetActive(false);});
			yield return new WaitForSeconds(0.25f);
			foreach (Card card in tempCards)
			{
				cardObjectPool.ReturnObject(card.gameObject);
			}
			rotateTweener.Kill(false);
			shine.gameObject.SetActive(false);
		}



		/// <summary>
		/// Takes a pooled card, resets rarity and nado, then initialises it from the map card entry
		/// and applies its unlock or inventory effect; a CardType matching no branch returns the
		/// card with only those resets.
		/// </summary>
		Card GetMapCard(int level, int index)
		{
			MapCardInfo cardInfo = MapCards.Instance.GetMapCard(level, index);
			Card card = cardObjectPool.Get().GetComponent<Card>();
			card.CardRarity = Card.Rarity.Common;
			card.nado = false;
			// cardInfo.Value holds an id or enum name depending on CardType; a missing match makes First
			// or Enum.Parse throw.
			if (cardInfo.CardType == MapCardType.location)
			{
				int locId = Convert.ToInt32(cardInfo.Value);
				Location location = Locations.Instance.GetAll().First((l) => l.Id == locId);
				card.Init(location);					
				Locations.Instance.Unlock(location.Id);
			}
			if (cardInfo.CardType == MapCardType.monster)
			{				
				Monster.MnType monsterType = (Monster.MnType)Enum.Parse(typeof(Monster.MnType), cardInfo.Value);
				Monster monster = Monsters.Instance.GetAll().First((m) => m.Type == monsterType);
				card.Init(monster);
				Monsters.Instance.Unlock(monster.Type);
			}
			if (cardInfo.CardType == MapCardType.item)
			{				
				IngameItem.ItType itemType = (IngameItem.ItType)Enum.Parse(typeof(IngameItem.ItType), cardInfo.Value);				
				IngameItem item = Items.Instance.GetAll().First((i) => i.Type == itemType);
				// Ammo items are initialised with true, all other kinds with false.
				if (IngameItem.GetItemKind(item.Type) == IngameItem.ItKind.Ammo)
					card.Init(item, true);
				else
					card.Init(item, false);
			}
			if (cardInfo.CardType == MapCardType.weapon)
			{
				Weapon.WpType weaponType = (Weapon.WpType)Enum.Parse(typeof(Weapon.WpType), cardInfo.Value);
				Weapon weapon = Weapons.Instance.GetAll().First((w) => w.Type == weaponType);

				card.Init(weapon, null);
				GlobalInventory.Instance.AddWeapon(weapon.Type);
				// Besides the weapon, one AmmoCapacity of its AmmoType is added unless its ammo is
				// endless.
				if (!weapon.EndlessAmmo)
				{
					GlobalInventory.Instance.AddAmmo(weapon.AmmoType, weapon.AmmoCapacity);
				}
			}
			if (cardInfo.CardType == MapCardType.credits)
			{
				int creditsValue = Convert.ToInt32(cardInfo.Value);
				card.Init(creditsValue, true);
			}
			return card;
		}
	}
}
