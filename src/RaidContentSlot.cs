/*
 * Shows the monster of one raid slot and opens its info menu on click. SetMonster places the
 * result at once, while ProcessRotateIcons spins random monster sprites before landing on it. Both
 * pick a gold button frame for quest monsters and a black one otherwise, and both show a
 * notification dot for monsters not yet viewed. Init must supply the raid menu and menu manager
 * before any click, because the click handler uses both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

using Perks = GameplaySimulation.SimpleMercs.Perks;
using Mercs = GameplaySimulation.SimpleMercs;
using DG.Tweening.Core;

namespace DeadShell
{
	public class RaidContentSlot : MonoBehaviour
	{
		[SerializeField]				private Image buttonIcon;
		[SerializeField]				private Image icon1;
		[SerializeField]				private Image icon2;
		[SerializeField]				private SpriteHolder monsterSpriteHolder;
		[SerializeField]				private GameObject notification;
		[SerializeField]				private Sprite unknownMonsterSprite;
		[SerializeField]				private Sprite blackIcon;
		[SerializeField]				private Sprite goldIcon;
		[SerializeField]				private Button button;
		private IMenuManager menuManager;
		private RaidMenu raidMenu;
		/// <summary>
		/// True during the spin; clicks are ignored meanwhile.
		/// </summary>
		private bool isWorking;
		private Monster.MnType monster;
		
		private void Start()
		{
			button.onClick.AddListener(OnButtonClicked);
		}

		private void OnButtonClicked()
		{
			// Clicks do nothing while spinning, for an empty slot (None), or when a monster info
			// menu is already open.
			if (!isWorking && monster != Monster.MnType.None && !menuManager.IsOpenedMenu<MonsterInfoMenu>())
			{
				// The first view marks the monster as viewed, hides this dot and calls the raid
				// menu's UpdateSlotMonsterNotification.
				if (!Singleton<Monsters>.Instance.IsMonsterViewed(monster))
				{
					Singleton<Monsters>.Instance.MakeMonsterViewed(monster);
					notification.gameObject.SetActive(false);
					raidMenu.UpdateSlotMonsterNotification();
				}
				var monsterInfo = menuManager.OpenMenu<MonsterInfoMenu>() as MonsterInfoMenu;
				// First throws if the monster list has no entry of this type.
				monsterInfo.monster = Singleton<Monsters>.Instance.GetAll().First(m => m.Type == monster);
				monsterInfo.LevelNumber = Singleton<PlayerProgressManager>.Instance.CurrentRaidId;
			}
		}

		public void UpdateMonsterNotification()
		{
			if (Singleton<Monsters>.Instance.IsMonsterViewed(monster))
			{
				notification.gameObject.SetActive(false);
			}
		}

		public void Init(RaidMenu raid, IMenuManager manager)
		{
			raidMenu = raid;
			menuManager = manager;
		}

		public void SetMonster(Monster.MnType finalMonster)
		{
			monster = finalMonster;
			icon2.transform.localPosition = new Vector3(0, 35, 0);
			icon1.transform.localPosition = new Vector3(0, 0, 0);
			// None shows the unknown-monster sprite instead of looking up a unit sprite.
			if (monster == Monster.MnType.None)
			{
				icon1.sprite = unknownMonsterSprite;
			}
			else
			{
				icon1.sprite = monsterSpriteHolder.GetSprite("unit_" + finalMonster.ToString().ToLower());
			}
			icon1.SetNativeSize();
			buttonIcon.sprite = Singleton<Quests>.Instance.IsQuestMonster(finalMonster) ? goldIcon : blackIcon;
			notification.gameObject.SetActive(false);
			if (monster != Monster.MnType.None && !Singleton<Monsters>.Instance.IsMonsterViewed(finalMonster))
			{
				notification.gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// Icons travel 35 units, and each pass waits for both tweens (0.125 s, plus another 0.125
		/// s for the final settle). While the spin runs, the button frame is black and the dot is
		/// hidden; at the end both are set again from the final monster.
		/// </summary>
		public IEnumerator ProcessRotateIcons(float rotateTime, Monster.MnType finalMonster)
		{
			var startTime = Time.fixedTime;
			monster = finalMonster;
			isWorking = true;
			icon2.transform.localPosition = new Vector3(0, 35, 0);
			icon1.transform.localPosition = new Vector3(0, 0, 0);
			var toCenter = icon2;
			var toBottom = icon1;
			buttonIcon.sprite = blackIcon;
			notification.gameObject.SetActive(false);
			
			while (true)
			{
				var needStop = Time.fixedTime - startTime > rotateTime;
				// final is computed on every pass but used only once needStop is true; None lands
				// on the unknown sprite.
				var final = monster == Monster.MnType.None ? unknownMonsterSprite : monsterSpriteHolder.GetSprite("unit_" + finalMonster.ToString().ToLower());
				toCenter.sprite = needStop ? final : monsterSpriteHolder.GetRandomSprite();
				toBottom.sprite = monsterSpriteHolder.GetRandomSprite();
				toCenter.SetNativeSize();
				toBottom.SetNativeSize();
				var toCenterTweener = toCenter.transform.DOLocalMoveY(needStop ? -6 : 0, 0.125f);
				var toBottomTweener = toBottom.transform.DOLocalMoveY(-35, 0.125f);
				yield return toCenterTweener.WaitForCompletion();
				yield return toBottomTweener.WaitForCompletion();
				if (needStop)
				{
					toCenterTweener = toCenter.transform.DOLocalMoveY(0, 0.125f);
					yield return toCenterTweener.WaitForCompletion();
				}
				var temp = toCenter;
				toCenter = toBottom;
				toBottom = temp;
				toCenter.transform.localPosition = new Vector3(0, 35, 0);
			
				if (needStop)
				{
					break;
				}
			}
			buttonIcon.sprite = Singleton<Quests>.Instance.IsQuestMonster(finalMonster) ? goldIcon : blackIcon;
			if (monster != Monster.MnType.None && !Singleton<Monsters>.Instance.IsMonsterViewed(finalMonster))
			{
				notification.gameObject.SetActive(true);
			}
			isWorking = false;
		}
	}
}
