/*
 * Drives one reward slot. It plays a slot-machine spin of item sprites that lands on a given item,
 * and flip animations that scale the slot to zero width and back to reveal either the reward or a
 * question mark. Two images take turns: one slides from the top (y 25) into the centre while the
 * other slides out below (y -25), then they swap roles. Clicks go out through OnSlotClicked unless
 * IsAnimationActive is set; this class only reads that flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

using Perks = GameplaySimulation.SimpleMercs.Perks;
using Mercs = GameplaySimulation.SimpleMercs;
using DG.Tweening.Core;

namespace DeadShell
{
	public class LevelCompleteSlot : MonoBehaviour
	{
		[SerializeField]				private Image icon1;
		[SerializeField]				private Image icon2;
		[SerializeField]				private Button button;
		[SerializeField]				private SpriteHolder itemSpriteHolder;
		[SerializeField]				private Sprite questionSprite;

		/// <summary>
		/// Starts with an empty handler so raising the event needs no null check.
		/// </summary>
		public event Action<LevelCompleteSlot> OnSlotClicked = a => {};

		public bool IsAnimationActive {get; set;}

		private void Start()
		{
			button.onClick.AddListener(OnButtonClicked);
		}

		private void OnButtonClicked()
		{
			if (!IsAnimationActive)
			{
				OnSlotClicked(this);
			}
		}

		/// <summary>
		/// Each pass takes 0.125 s. Once rotateTime has passed, measured with Time.fixedTime, the
		/// next pass shows the final item, overshoots to y -6 and settles back at 0, then the loop
		/// ends. exceptSpritesNames is passed to GetRandomSprite for the filler icons.
		/// </summary>
		public IEnumerator ProcessRotateIcons(float rotateTime, IngameItem.ItType finalItem, string[] exceptSpritesNames)
		{
			// HideSlot leaves the slot at zero width, so the spin restores full scale first.
			transform.localScale = new Vector3(1, 1, 1);
			var startTime = Time.fixedTime;
			icon2.transform.localPosition = new Vector3(0, 25, 0);
			icon1.transform.localPosition = new Vector3(0, 0, 0);
			var toCenter = icon2;
			var toBottom = icon1;
			while (true)
			{
				var needStop = Time.fixedTime - startTime > rotateTime;
				var final = itemSpriteHolder.GetSprite("item_" + finalItem.ToString().ToLower());
				toCenter.sprite = needStop ? final : itemSpriteHolder.GetRandomSprite(exceptSpritesNames);
				toBottom.sprite = itemSpriteHolder.GetRandomSprite(exceptSpritesNames);
				toCenter.SetNativeSize();
				toBottom.SetNativeSize();
				var toCenterTweener = toCenter.transform.DOLocalMoveY(needStop ? -6 : 0, 0.125f);
				var toBottomTweener = toBottom.transform.DOLocalMoveY(-25, 0.125f);
				yield return toCenterTweener.WaitForCompletion();
				if (needStop)
				{
					toCenterTweener = toCenter.transform.DOLocalMoveY(0, 0.125f);
					yield return toCenterTweener.WaitForCompletion();
				}
				var temp = toCenter;
				toCenter = toBottom;
				toBottom = temp;
				toCenter.transform.localPosition = new Vector3(0, 25, 0);
				
			
				if (needStop)
				{
					break;
				}
			}
		}

		public IEnumerator ProcessSelectReward(IngameItem.ItType finalItem)
		{
			var rollTweener = transform.DOScaleX(0, 0.15f);
			yield return rollTweener.WaitForCompletion();

			icon2.transform.localPosition = new Vector3(0, 25, 0);
			icon1.transform.localPosition = new Vector3(0, 0, 0);
						
			icon1.sprite = itemSpriteHolder.GetSprite("item_" + finalItem.ToString().ToLower());
			icon1.SetNativeSize();	

			rollTweener = transform.DOScaleX(1, 0.2f);
			yield return rollTweener.WaitForCompletion();
		}
		
		public IEnumerator ProcessRollSlot()
		{
			var rollTweener = transform.DOScaleX(0, 0.15f);
			yield return rollTweener.WaitForCompletion();

			icon2.transform.localPosition = new Vector3(0, 25, 0);
			icon1.transform.localPosition = new Vector3(0, 0, 0);
						
			icon1.sprite = questionSprite;
			icon1.SetNativeSize();	

			rollTweener = transform.DOScaleX(1, 0.2f);
			yield return rollTweener.WaitForCompletion();
		}

		public IEnumerator HideSlot()
		{
			yield return transform.DOScaleX(0, 0.15f).WaitForCompletion();
		}
	}
}
