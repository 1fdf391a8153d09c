/*
 * Fills a small icon-and-value row: either Init overload writes the value text and colour, shows
 * the icon and picks its sprite by name from a SpriteHolder, and the getters give the icon's
 * position relative to its parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
	public class NymericBar : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Text value;
		[SerializeField]
		private SpriteHolder dmgSpHolder;

		public void Init(string iconName, int val, Color valColor)
		{	
			value.text = val.ToString();
			value.color = valColor;
			icon.gameObject.SetActive(true);
			icon.sprite = dmgSpHolder.GetSprite(iconName);
		}

		public void Init(string iconName, string val, Color valColor)
		{	
			value.text = val;
			value.color = valColor;
			icon.gameObject.SetActive(true);
			icon.sprite = dmgSpHolder.GetSprite(iconName);
		}

		public float getIconX()
		{
			return icon.transform.localPosition.x;
		}

		public float getIconY()
		{
			return icon.transform.localPosition.y;
		}

	}
}
