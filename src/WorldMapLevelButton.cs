/*
 * A world-map node for one raid that shows as passed, actual or locked by comparing its raid id
 * with the actual raid. The actual node clears its number and takes the arrow as a child; passed
 * and locked nodes show their raid number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class WorldMapLevelButton : MonoBehaviour
    {
        [SerializeField]
        private Image background;
        [SerializeField]
        private Text text;
        [SerializeField]
        private FxArrow arrow;
        [SerializeField]
        private Sprite passedRaidSprite;
        [SerializeField]
        private Sprite actualRaidSprite;
        [SerializeField]
        private Sprite lockedRaidSprite;

        /// <summary>
        /// Set only by Init, so IsActual, MakePassed and MakeLocked give correct results only after
        /// Init has run.
        /// </summary>
        private int curRaidId;

        public bool IsActual(int actualRaidId)
        {
            return curRaidId == actualRaidId;
        }

        public void MakeActual()
        {
            // Reparenting with false keeps the arrow's local values, so its position is then
            // zeroed to center it on this node.
            arrow.transform.SetParent(this.transform, false);
            arrow.transform.localPosition = Vector3.zero;
            background.sprite = actualRaidSprite;
            text.text = string.Empty;
        }

        public void MakePassed()
        {
            background.sprite = passedRaidSprite;
            text.text = curRaidId.ToString();
        }

        public void MakeLocked()
        {
            background.sprite = lockedRaidSprite;
            text.text = curRaidId.ToString();
        }

        public void Init(int raidId, int actualRaidId)
        {
            curRaidId = raidId;
            if (raidId == actualRaidId)
            {
                MakeActual();
                return;
            }
            // With actual raid 5, raid 3 shows as passed and raid 7 as locked, each with its own
            // number.
            background.sprite = raidId < actualRaidId ? passedRaidSprite : lockedRaidSprite;
            text.text = raidId.ToString();
        }
    }
}
