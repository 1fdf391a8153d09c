/*
 * Shows the credit total in a Text from Start until OnDestroy; changes bigger than one count over
 * half a second by tween, and SetText keeps displayValue equal to the number on screen.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
	public class CreditsBar : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		private Text counter;

		private int displayValue;
		private Tweener tween;

		void Start()
		{
			Credits.Instance.OnChanged += OnCreditsChanged;
			SetText(Credits.Instance.Value);
		}

		void OnDestroy()
		{
			if (tween != null)
			{
				tween.Kill(false);
			}
			Credits.Instance.OnChanged -= OnCreditsChanged;
		}

		private void OnCreditsChanged(int newValue, int delta)
		{
			if (delta > 0 && gameObject.activeInHierarchy)
			{
				SoundManager.Instance.MoneyGain();
			}
			if (tween != null)
			{
				tween.Kill(false);
			}
			// A killed tween leaves displayValue mid-count, so the next tween starts from what is
			// shown.
			if (Mathf.Abs(newValue - displayValue) <= 1)
			{
				SetText(newValue);
			}
			else
			{
				tween = DOTween.To(() => displayValue, (int v) => 
				{
					SetText(v);
				}, newValue, 0.5f).SetEase(Ease.OutCubic).OnKill(() => 
				{
					tween = null;
				});
			}
		}

		private void SetText(int newValue)
		{
			displayValue = newValue;
			counter.text = FormatMoney(newValue);
		}

		private string FormatMoney(int val)
		{
			var s = val.ToString(System.Globalization.CultureInfo.InvariantCulture);
			var chars = new char[s.Length / 3 + s.Length];
			int count = 0;
			for (int i = 0; i < s.Length; i++)
			{
				// Inserts a space before each group of three digits from the right: "1234567" gets
				// spaces at i = 1 and 4, giving "1 234 567".
				if ((s.Length - i) % 3 == 0 && i != 0)
				{
					chars[count++] = ' ';
					chars[count++] = s[i];
				}
				else
				{
					chars[count++] = s[i];
				}
			}
			return new string(chars, 0, count);
		}
	}
}
