/*
 * Lets the player drag a gold box upward to open it, then deals a row of face-down cards and waits
 * until the player has dismissed them all. Start wires the drag events, the buttons and the
 * inventory's box-count event, and the count handler shows or hides the draggable box. When a drag
 * ends, the box either snaps back (released low) or ProcessOpenGoldbox runs. That coroutine spends
 * one box, rolls a card per face-down slot through GetRandomCard, which also grants the card's
 * reward, and restores the idle screen once every card is inactive. canMoveGoldbox is the shared
 * flag that blocks dragging and closing while a snap-back or an opening is under way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

namespace DeadShell
{
	public class OpenGoldboxMenu : CommonMenu
	{
		[SerializeField] private Button backButton;
		[SerializeField] private Button altBackButton;
		[SerializeField] private Button getGoldboxesButton;
		[SerializeField] private DragGoldbox dragGoldbox;
		[SerializeField] private Image activeGoldbox;
		[SerializeField] private Image shine;
		[SerializeField] private Image whitefade;
		[SerializeField] private Image activeGoldboxFade;
		[SerializeField] private Text openGoldboxTip;
		[SerializeField] private Text getGoldboxCaption;
		[SerializeField] private Text goldboxesCount;
		[SerializeField] private List<ReversedCard> reversedCards;
		[SerializeField] private List<Image> arrows;
		[SerializeField] private ObjectPool cardObjectPool;
		[SerializeField] private ArsenalButton arsenalButton;

		/// <summary>
		/// World position captured in Start; it is both the snap-back target and the reset position
		/// after an opening.
		/// </summary>
		private Vector3 defaultGoldboxPosition;
		/// <summary>
		/// Cleared when a drag ends with boxes left, and set again when the snap-back tween
		/// completes or ProcessOpenGoldbox finishes; it gates OnDragGoldbox and
		/// OnBackButtonClicked.
		/// </summary>
		private bool canMoveGoldbox = true;

		private void Start()
		{
			defaultGoldboxPosition = activeGoldbox.transform.position;
			// The text set in the scene is used as the localization key, and the localized result
			// is a format string whose {0} becomes a line break.
			openGoldboxTip.text = string.Format(LocalizationManager.Instance.Get(openGoldboxTip.text), Environment.NewLine);
			getGoldboxCaption.text = string.Format(LocalizationManager.Instance.Get(getGoldboxCaption.text), Environment.NewLine);
			dragGoldbox.OnDrag += OnDragGoldbox;
			dragGoldbox.OnDragEnded += OnDragGoldboxEnded;
			getGoldboxesButton.onClick.AddListener(OnGetGoldboxesButtonClicked);
			backButton.onClick.AddListener(OnBackButtonClicked);
			altBackButton.onClick.AddListener(OnBackButtonClicked);
			// Applies the current count before subscribing, so the screen matches the inventory at
			// once; OnDestroy removes the subscription.
			OnGoldBoxesChanged(GlobalInventory.Instance.GoldBoxes);
			GlobalInventory.Instance.OnGoldBoxesChanged += OnGoldBoxesChanged;
			// Premium builds never show the button for getting more boxes; ProcessOpenGoldbox
			// checks the same flag before showing it again.
			if (BuildConfiguration.Premium)
			{
				getGoldboxesButton.gameObject.SetActive(false);
			}
			arsenalButton.gameObject.SetActive(false);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GlobalInventory.Instance.OnGoldBoxesChanged -= OnGoldBoxesChanged;
		}

		/// <summary>
		/// A count of zero or less shows "0" and hides the box and arrows, with dragging disabled.
		/// A count of 3 shows "3" and brings them back.
		/// </summary>
		private void OnGoldBoxesChanged(int actualCount)
		{
			if (actualCount <= 0)
			{
				goldboxesCount.text = "0";
				LockOpenGoldBox();
			}
			else
			{
				goldboxesCount.text = actualCount.ToString();
				UnlockOpenGoldBox();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			dragGoldbox.IsEnabled = true;
			StartCoroutine(ProcessShowArrows());
		}

		private void OnDisable()
		{
			dragGoldbox.IsEnabled = false;
		}


		private void OnGetGoldboxesButtonClicked()
		{
			menuManager.CloseMenu<OpenGoldboxMenu>();
			menuManager.OpenMenu<ShopMenu>();
		}

		/// <summary>
		/// Only x and y follow the pointer; the box keeps its own z.
		/// </summary>
		private void OnDragGoldbox(Vector3 curPositon, Vector3 delta)
		{
			if (canMoveGoldbox)
			{
				activeGoldbox.transform.position = new Vector3(curPositon.x, curPositon.y, activeGoldbox.transform.position.z);
			}
		}

		/// <summary>
		/// With no boxes left, this returns and canMoveGoldbox is left unchanged. Otherwise
		/// movement stops. A box released at local y below -10 (for example -40) tweens back over
		/// 0.15 s and is movable again when the tween completes. At -10 or above, the opening
		/// starts.
		/// </summary>
		private void OnDragGoldboxEnded()
		{
			if (GlobalInventory.Instance.GoldBoxes <= 0)
				return;

			canMoveGoldbox = false;
			if (activeGoldbox.transform.localPosition.y < -10f)
			{
				activeGoldbox.transform.DOMove(defaultGoldboxPosition, 0.15f).OnComplete(() => {
					canMoveGoldbox = true;
				});
				return;
			}
			StartCoroutine(ProcessOpenGoldbox());
		}

		private void Update()
		{
			// Escape goes through the back button's handler, which closes only while the box is idle.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				OnBackButtonClicked();
			}
		}
		#region Coroutines

		/// <summary>
		/// Runs until the coroutine is stopped. Every arrow is dimmed to half alpha, and each 0.3 s
		/// one arrow is lit fully, going from the last index down to the first and then wrapping.
		/// With three arrows the lit index runs 2, 1, 0, 2, ...
		/// </summary>
		private IEnumerator ProcessShowArrows()
		{
			foreach (Image arrow in arrows)
			{
				arrow.color = new Color(1f, 1f, 1f, .5f);
			}
			int activeArrow = arrows.Count-1;
			while (true)
			{
				if (activeArrow < 0)
				{
					activeArrow = arrows.Count - 1;
				}
				for (int i = 0; i < arrows.Count; i++)
				{
					arrows[i].color = new Color(1f, 1f, 1f, i == activeArrow ? 1f : .5f);
				}
				activeArrow--;
				yield return new WaitForSeconds(.3f);
			}
		}

		private IEnumerator ProcessOpenGoldbox()
		{
			// Repeats the drag-end check so that a box is not spent at a count of zero.
			if (GlobalInventory.Instance.GoldBoxes <= 0)
				yield break;

			List<Card> tempCards = new List<Card>();
			// The box is spent and the statistic counted before any animation plays.
			GlobalInventory.Instance.GoldBoxes--;

			StatManager.Instance.TotalCasesOpened++;
			dragGoldbox.IsEnabled = false;
			SoundManager.Instance.GoldboxOpen();
			// The box moves to a fixed local spot, and the fade and shine tweens run in parallel;
			// the shine rotation loops without end (SetLoops(-1)), and its handle is kept so it
			// can be killed at the end.
			activeGoldbox.transform.localPosition = new Vector3(0f, 21f, 0f);
			activeGoldboxFade.DOFade(1f, .25f).SetLoops(2, LoopType.Yoyo);
			shine.gameObject.SetActive(true);
			shine.color = new Color(1f, 1f, 1f, 0f);
			shine.DOFade(1f, .9f);
			shine.transform.localRotation = new Quaternion(0f, 0f, 0f, 1f);
			Tweener rotateTweener = shine.transform.DOLocalRotate(new Vector3(0f, 0f, 180f), 3.8f).SetEase(Ease.Linear).SetLoops(-1);
			// The 0.3 s wait and then the 0.25 s wait make the idle UI vanish at the point where
			// the yoyo white fade reaches full opacity.
			yield return new WaitForSeconds(.3f);
			whitefade.gameObject.SetActive(true);
			whitefade.DOFade(1f, .25f).SetLoops(2, LoopType.Yoyo).OnComplete(() => whitefade.gameObject.SetActive(false));
			yield return new WaitForSeconds(.25f);
			if (!BuildConfiguration.Premium)
			{
				getGoldboxesButton.gameObject.SetActive(false);
			}
			openGoldboxTip.gameObject.SetActive(false);
			activeGoldbox.gameObject.SetActive(false);
			backButton.gameObject.SetActive(false);
			foreach (Image arrow in arrows)
			{
				arrow.gameObject.SetActive(false);
			}
			// Slots are filled from last to first. Each card starts collapsed to zero x scale and
			// is handed to its face-down slot through goToUnscale together with its rarity, and it
			// is kept in tempCards for the wait below.
			for (int i = reversedCards.Count-1; i >= 0; i--)
			{
                Card card;
                if(i == 0) // гарантия суперкарты в первой ячейке 
                {
                    card = GetRandomCard(Card.Rarity.Rare);
                }
                else
                {
                    card = GetRandomCard(Card.Rarity.Common);
                }
                
                card.transform.localScale = new Vector3(0f, 1f, 1f);
				reversedCards[i].goToUnscale = card;
				reversedCards[i].cardRarity = card.CardRarity;
				reversedCards[i].gameObject.SetActive(true);
				tempCards.Add(card);
			}
			// Polls once per frame until every dealt card's GameObject is inactive. The yield
			// comes before the check, so at least one frame passes even when the cards are already
			// inactive or the list is empty.
			while (true)
			{
				bool isAllClosed= true;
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
			// A second white flash hides the switch back to the idle layout.
			whitefade.gameObject.SetActive(true);
			whitefade.DOFade(1f, .25f).SetLoops(2, LoopType.Yoyo).OnComplete(() => whitefade.gameObject.SetActive(false));
			yield return new WaitForSeconds(.25f);

			dragGoldbox.IsEnabled = true;
			if (!BuildConfiguration.Premium)
			{
				getGoldboxesButton.gameObject.SetActive(true);
			}
			activeGoldbox.gameObject.SetActive(true);
			openGoldboxTip.gameObject.SetActive(true);
			backButton.gameObject.SetActive(true);
			foreach (Image arrow in arrows)
			{
				arrow.gameObject.SetActive(true);
			}
			// Cards return to the pool only once all are closed. The shine tween is killed so it
			// does not keep rotating the hidden image.
			foreach (Card card in tempCards)
			{
				cardObjectPool.ReturnObject(card.gameObject);
			}
			rotateTweener.Kill();
			shine.gameObject.SetActive(false);
			activeGoldbox.transform.position = defaultGoldboxPosition;
			this.canMoveGoldbox = true;
			// The lines above re-enable the box and arrows unconditionally. Re-applying the count
			// hides them again and disables dragging when the box just opened was the last one.
			OnGoldBoxesChanged(GlobalInventory.Instance.GoldBoxes);
		}
		#endregion

		#region Privates

		/// <summary>
		/// LockOpenGoldBox and UnlockOpenGoldBox are mirror images, driven by the box count, that
		/// toggle dragging, the box and the arrows together.
		/// </summary>
		private void LockOpenGoldBox()
		{
			dragGoldbox.IsEnabled = false;
			activeGoldbox.gameObject.SetActive(false);
			foreach (Image arrow in arrows)
			{
				arrow.gameObject.SetActive(false);
			}
		}

		private void UnlockOpenGoldBox()
		{
			dragGoldbox.IsEnabled = true;
			activeGoldbox.gameObject.SetActive(true);
			foreach (Image arrow in arrows)
			{
				arrow.gameObject.SetActive(true);
			}
		}

		private void OnBackButtonClicked()
		{
			// Only while the box is idle, so an opening or snap-back cannot be abandoned halfway.
			if (canMoveGoldbox)
				menuManager.CloseMenu<OpenGoldboxMenu>();
		}

		/// <summary>
		/// Draws a CardInfo, asking for the rare pool only when Rare is required, then takes a Card
		/// from the pool and sets it up by cardInfo.Type. Ids are parsed as enum names or integers
		/// and matched with First. Mercenaries are unlocked if locked, or levelled up otherwise,
		/// and the bool passed to Init tells which happened. Locations and monsters are unlocked. A
		/// weapon is added together with a full AmmoCapacity unless its ammo is endless. Items and
		/// credits only set up the card here. A type matching none of the branches returns the card
		/// with no Init call.
		/// </summary>
		private Card GetRandomCard(Card.Rarity requriedRarity)
		{
            CardInfo cardInfo = Cards.Instance.GetRandomCard(requriedRarity == Card.Rarity.Rare);
            
			Card result = cardObjectPool.Get().GetComponent<Card>();
			result.CardRarity = requriedRarity;
			result.nado = false;
            if (cardInfo.Type == "mercenarie")
            {
                Mercenarie.MercType type = (Mercenarie.MercType)Enum.Parse(typeof(Mercenarie.MercType), cardInfo.Id);
                Mercenarie mercenarie = Mercenaries.Instance.GetAll().First(m => m.Type == type);
                if (Mercenaries.Instance.IsMercenarieLocked(mercenarie.Type) == true)
                {
                    Mercenaries.Instance.Unlock(mercenarie.Type);
                    result.Init(mercenarie, false);
                }
                else
                {
                    Mercenaries.Instance.LevelUpMerc(mercenarie.Type);
                    result.Init(mercenarie, true);
                }
            }
            if (cardInfo.Type == "location")
            {
                int id = Convert.ToInt32(cardInfo.Id);
                Location location = Locations.Instance.GetAll().First(l => l.Id == id);
                result.Init(location);
                Locations.Instance.Unlock(location.Id);
            }
            if (cardInfo.Type == "monster")
            {
                Monster.MnType type = (Monster.MnType)Enum.Parse(typeof(Monster.MnType), cardInfo.Id);
                Monster monster = Monsters.Instance.GetAll().First(m => m.Type == type);
                result.Init(monster);
                Monsters.Instance.Unlock(monster.Type);
            }
            if (cardInfo.Type == "item")
            {
                IngameItem.ItType type = (IngameItem.ItType)Enum.Parse(typeof(IngameItem.ItType), cardInfo.Id);
                IngameItem item = Items.Instance.GetAll().First(i => i.Type == type);
                if (IngameItem.GetItemKind(item.Type) == IngameItem.ItKind.Ammo)
                {
                    result.Init(item, true);
                }
                else
                {
                    result.Init(item, false);
                }
            }
            if (cardInfo.Type == "weapon")
            {
                Weapon.WpType type = (Weapon.WpType)Enum.Parse(typeof(Weapon.WpType), cardInfo.Id);
                Weapon weapon = Weapons.Instance.GetAll().First(w => w.Type == type);
                result.Init(weapon, null);
                GlobalInventory.Instance.AddWeapon(weapon.Type);
                if (weapon.EndlessAmmo == false)
                {
                    GlobalInventory.Instance.AddAmmo(weapon.AmmoType, weapon.AmmoCapacity);
                }
            }
            if(cardInfo.Type == "credits")
            {
                int count = Convert.ToInt32(cardInfo.Id);
                result.Init(count, true);
            }
			return result;
		}

        #endregion
	}

}
