/*
 * Displays one perk button for a mercenary, with a level label, a selection border and a white
 * flash. Clicks pass the perk type to OnPerkPressed, and the flash sets IsBlocked until it ends.
 */
using System;

using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

using Perks = GameplaySimulation.SimpleMercs.Perks;
using Mercs = GameplaySimulation.SimpleMercs;

namespace DeadShell
{
	public class PerkIcon : MonoBehaviour
	{
		[SerializeField]				private Button button;
		[SerializeField]				private Image icon;
		[SerializeField]				private Image whitefade;
		[SerializeField]				private Image activeBorder;
		[SerializeField]				private SpriteHolder spHolder;
		[SerializeField]				private GameObject label;
		[SerializeField]				private Text labelText;

		private Perks.PerkType			perk;
		private Mercenarie				merc;
		public bool						IsBlocked {get; private set;}

		public event Action<Perks.PerkType> OnPerkPressed = a => {};

		private void Start()
		{
			button.onClick.AddListener(OnButtonClick);
		}

		public void Init(Perks.PerkType perkType, Mercenarie mercenarie)
		{
			perk = perkType;
			merc = mercenarie;
			// Only WeaponBonus and SkillCooldown choose a sprite, with suffix 1 and 2 after the
			// merc type; other perks keep the current sprite.
			if (perk == Perks.PerkType.WeaponBonus)
			{
				icon.sprite = spHolder.GetSprite("perk_" + mercenarie.Type.ToString().ToLower() + "1");
			}
			if (perk == Perks.PerkType.SkillCooldown)
			{
				icon.sprite = spHolder.GetSprite("perk_" + mercenarie.Type.ToString().ToLower() + "2");
			}
			Refresh();
		}

		public void Refresh()
		{
			// Level 0 hides the label, but its text is still updated.
			label.gameObject.SetActive(merc.PerkLevels[perk] > 0);
			labelText.text = merc.PerkLevels[perk].ToString();
		}

		public void SetBorder(bool show)
		{
			activeBorder.gameObject.SetActive(show);
		}

		public void WhiteFeedback()
		{
			IsBlocked = true;
			// Fades to full white in 0.15 s and back again (two yoyo loops, 0.3 s in all), then
			// clears IsBlocked.
			whitefade.DOFade(1, 0.15f).SetLoops(2, LoopType.Yoyo).OnComplete(() => IsBlocked = false);
		}

		private void OnButtonClick()
		{
			OnPerkPressed(perk);
		}
	}
}
