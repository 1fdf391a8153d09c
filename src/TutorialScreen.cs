/*
 * Shows a tutorial overlay that hides its whole GameObject on the first left mouse press, unless
 * IsClickable is false.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DeadShell
{
	public class TutorialScreen : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		private Image Fade;
		[SerializeField]
		private Image Balloon;
		[SerializeField]
		private Image Girl;
		[SerializeField]
		private	Text Description;
		[SerializeField]
		private bool IsClickable = true;

		private void Update()
		{
			if (IsClickable && Input.GetMouseButtonDown(0))
			{
				gameObject.SetActive(false);
			}
		}
	}
}
