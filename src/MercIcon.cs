/*
 * Shows one mercenary's portrait in a roster, locked or unlocked and at its level. When set up as
 * newly unlocked or levelled up, it shows a label and a looping rotating shine. The first click
 * then plays a fade-out animation, clears those effects and returns to Normal; only later clicks
 * raise OnPressed with the merc type. The label animation is built once in Start and replayed on
 * each click that needs it.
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
	public class MercIcon : MonoBehaviour
	{
		/// <summary>
		/// Any state other than Normal makes a click play the reveal animation instead of raising
		/// OnPressed.
		/// </summary>
		private enum State : byte
		{
			Normal,
			Unlocked,
			New,
		}

		[SerializeField]				private SpriteHolder unitSpriteHolder;
		[SerializeField]				private Button button;
		[SerializeField]				private Image icon;
		[SerializeField]				private Image shine;
		[SerializeField]				private Image label;
		[SerializeField]				private Sprite labelNewSprite;
		[SerializeField]				private Sprite labelLevelUpSprite;
		private State					state;
		private Tweener					shineTweener;
		private Sequence				labelSeq;
		/// <summary>
		/// True while ProcessAnimate runs; clicks are ignored meanwhile.
		/// </summary>
		private bool					isAnimated;

		public Mercenarie.MercType MercenarieType
		{
			get;
			private set;
		}

		public event Action<Mercenarie.MercType> OnPressed = a => {};

		public void Init(Mercenarie merc, bool isUnlocked)
		{
			state				= State.Normal;
			MercenarieType		= merc.Type;
			// Sprite names join the lowercased type name with the level: a type named "x" at level
			// 2 gives "unit_x2", and a locked one gives "unit_x_locked".
			var unlockedSpriteName = "unit_" + MercenarieType.ToString().ToLower() + merc.Level;
			icon.sprite			= unitSpriteHolder.GetSprite(isUnlocked ? unlockedSpriteName : "unit_" + MercenarieType.ToString().ToLower() + "_locked");
			icon.SetNativeSize();
		}

		public void InitUnlocked(Mercenarie merc)
		{
			Init(merc, true);
			state				= State.Unlocked;
			label.gameObject.SetActive(true);
			label.color = new Color(1, 1, 1, 1);
			label.transform.localPosition = new Vector3(0, 15.5f, 0);
			label.sprite		= labelNewSprite;
			label.SetNativeSize();
			shine.gameObject.SetActive(true);
			// Rotates 180 degrees every 3.8 s at constant speed and restarts forever; the OnKill
			// callback clears the field once the tween dies.
			shineTweener = shine.transform.DOLocalRotate(new Vector3(0, 0, 180), 3.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).OnKill(() => 
			{
				shineTweener = null;
			});
		}

		public void InitLevelUp(Mercenarie merc)
		{
			Init(merc, true);
			state				= State.New;
			label.gameObject.SetActive(true);
			label.color = new Color(1, 1, 1, 1);
			label.transform.localPosition = new Vector3(0, 15.5f, 0);
			label.sprite		= labelLevelUpSprite;
			label.SetNativeSize();
			shine.gameObject.SetActive(true);
			shineTweener = shine.transform.DOLocalRotate(new Vector3(0, 0, 180), 3.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
		}

		private void Start()
		{
			button.onClick.AddListener(OnButtonClicked);
			// Kept paused and not auto-killed so Restart can replay it on every animated click.
			// The label rises to y 25 over 0.8 s and fades out during the second half.
			labelSeq = DOTween.Sequence().SetAutoKill(false).Pause();
			labelSeq.Insert(0, label.transform.DOLocalMoveY(25, 0.8f));
			labelSeq.Insert(0.4f, label.DOFade(0f, 0.4f));
		}

		private void OnDestroy()
		{
			// The shine loops forever and the label sequence is never auto-killed, so both go with
			// the icon.
			if (shineTweener != null)
				shineTweener.Kill();
			if (labelSeq != null)
				labelSeq.Kill();
		}

		private void OnButtonClicked()
		{
			if (isAnimated)
			{
				return;
			}
			if (state == State.Normal)
			{
				SoundManager.Instance.ButtonClick();
				OnPressed(MercenarieType);
			}
			else
			{
				StartCoroutine(ProcessAnimate());
			}
		}

		private IEnumerator ProcessAnimate()
		{
			isAnimated = true;
			SoundManager.Instance.ButtonClick();
			SoundManager.Instance.Upgrade();
			
			var tweener = shine.DOFade(0, 1);
			labelSeq.Restart();
			yield return labelSeq.WaitForCompletion();
			yield return tweener.WaitForCompletion();
			// Alpha is restored before hiding so the shine is fully visible the next time an Init
			// method shows it.
			shine.color = new Color(1, 1, 1, 1);
			shine.gameObject.SetActive(false);
			label.gameObject.SetActive(false);
			if (shineTweener != null)
			{
				shineTweener.Kill();
			}
			state = State.Normal;
			isAnimated = false;
		}
	}
}
