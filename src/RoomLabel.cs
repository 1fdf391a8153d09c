/*
 * Sets a room label's background image to the sprite with the given name from its holder.
 */
using UnityEngine.UI;
using UnityEngine;
using Mercs = GameplaySimulation.SimpleMercs;

namespace DeadShell
{
	public class RoomLabel : MonoBehaviour
	{
		[SerializeField]				private Image labelBg;
		[SerializeField]				private SpriteHolder labelSpHolder;


		public void SetBg(string bg)
		{
			labelBg.sprite = labelSpHolder.GetSprite(bg);
		}
	}
}
