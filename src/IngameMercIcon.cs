/*
 * Sets up a unit's portrait in play, with an optional exoskeleton overlay, and can later swap the
 * portrait for a random corpse sprite.
 */
using UnityEngine.UI;
using UnityEngine;
using Mercs = GameplaySimulation.SimpleMercs;

namespace DeadShell
{
	public class IngameMercIcon : MonoBehaviour
	{
		[SerializeField]				private Image mercIcon;
		[SerializeField]				private Image exoskeletonIcon;
		[SerializeField]				private SpriteHolder mercSpHolder;
		[SerializeField]				private SpriteHolder corpseSpriteHolder;
		
		public void Init(string mercIconName, bool useArmor)
		{
			mercIcon.sprite	= mercSpHolder.GetSprite(mercIconName);
			mercIcon.SetNativeSize();
			exoskeletonIcon.gameObject.SetActive(useArmor);
			// With the exoskeleton shown the portrait is raised 4.5 units; otherwise, and in
			// MakeCorpse, it sits at the origin.
			mercIcon.transform.localPosition = useArmor ? new Vector3(0, 4.5f, 0) : new Vector3(0, 0, 0);
		}

		public void MakeCorpse()
		{
			mercIcon.sprite	= corpseSpriteHolder.GetRandomSprite();
			mercIcon.SetNativeSize();
			mercIcon.transform.localPosition = new Vector3(0, 0, 0);
			exoskeletonIcon.gameObject.SetActive(false);
		}
	}
}
