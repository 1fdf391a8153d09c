/*
 * Blinks a bar image from transparent to opaque white every 0.3 seconds while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DeadShell
{
	public class PoisonBar : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		private Image bar;

		private Tweener blickTweener;

		private void OnEnable()
		{
			if (blickTweener != null)
			{
				blickTweener.Kill(false);
			}
			bar.color = new Color(1f, 1f, 1f, 0f);
			// OnKill clears the field, so disabling then re-enabling starts a fresh loop.
			blickTweener = bar.DOColor(new Color(1f, 1f, 1f, 1f), 0.3f).SetLoops(-1, LoopType.Yoyo).OnKill(() => 
			{
				blickTweener = null;
			});
		}

		private void OnDisable()
		{
			if (blickTweener != null)
			{
				blickTweener.Kill(false);
			}
		}
	}
}
