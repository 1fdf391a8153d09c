/*
 * Shows a numeric badge: zero or negative values hide the whole object, and positive values show
 * it with the number as text.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

using Perks = GameplaySimulation.SimpleMercs.Perks;
using Mercs = GameplaySimulation.SimpleMercs;
using DG.Tweening.Core;

namespace DeadShell
{
	public class NotificationLabel : MonoBehaviour
	{
		[SerializeField]				private Text notificationValue;

		public void SetValue(int value)
		{
			if (value <= 0)
			{
				gameObject.SetActive(false);
				return;
			}
			gameObject.SetActive(true);
			notificationValue.text = value.ToString();
		}
	}
}
