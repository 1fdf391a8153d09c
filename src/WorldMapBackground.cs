/*
 * Places one world map section vertically at its Position minus offset and sets its ground sprite.
 * A StationId above zero shows a building sprite named from that id; zero or less hides the
 * station image.
 */
using UnityEngine.UI;
using UnityEngine;
using Mercs = GameplaySimulation.SimpleMercs;

namespace DeadShell
{
	public class WorldMapBackground : MonoBehaviour
	{
		[SerializeField]				private Image background;
		[SerializeField]				private Image station;
		[SerializeField]				private SpriteHolder worldMapSprites;


		public void Init(WorldMapSection section, int offset)
		{
			transform.localPosition		= new Vector3(0, section.Position - offset, 0);
			background.sprite			= worldMapSprites.GetSprite("ground_" + section.BackroundId);
			background.SetNativeSize();
			if (section.StationId > 0)
			{
				station.gameObject.SetActive(true);
				station.sprite		= worldMapSprites.GetSprite("building_" + section.StationId);
				station.SetNativeSize();
			}
			else
			{
				station.gameObject.SetActive(false);
			}
		}
	}
}
