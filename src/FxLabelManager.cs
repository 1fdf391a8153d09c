/*
 * Gives scene-wide access, through the static Instance set in Start and cleared on destroy, to
 * pools of crit and miss labels and of heal icons. Each show method takes the first entry that is
 * not running and passes it a position. If all entries are busy, the request is dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DeadShell
{
    public class FxLabelManager : MonoBehaviour
    {
        [SerializeField]
        private List<FxLabel> labels;
        [SerializeField]
        private FxHealLabel[] fxHealIcons;

        /// <summary>
        /// Crit and miss labels share the same x; only y comes from the caller.
        /// </summary>
        const float critPosX = -44f;
        const float missPosX = -44f;

        /// <summary>
        /// Null until Start runs, and null again after the object is destroyed.
        /// </summary>
        public static FxLabelManager Instance { get; private set; }

        void Start()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void ShowCrit(float y)
        {
            FxLabel fxLabel = GetFreeLabel();
            if (fxLabel != null)
            {
                fxLabel.ShowLabel(FxLabel.LabelType.Crit, new Vector3(critPosX, y), 0.5f);
            }
        }

        public void ShowMiss(float y)
        {
            FxLabel fxLabel = GetFreeLabel();
            if (fxLabel != null)
            {
                fxLabel.ShowLabel(FxLabel.LabelType.Miss, new Vector3(missPosX, y), 0.5f);
            }
        }

        /// <summary>
        /// Takes y first and x second, with x defaulting to -61.
        /// </summary>
        public void ShowHeal(float posY, float posX = -61f)
        {
            FxHealLabel fxHealIcon = GetFreeHealLabel();
            if (fxHealIcon != null)
            {
                fxHealIcon.Show(new Vector3(posX, posY, 0f));
            }
        }

        /// <summary>
        /// Uses the crit sprite with a longer 1.5 s fade delay; the 2D position gets a z of 0.
        /// </summary>
        public void ShowSkillRepeat(Vector2 position)
        {
            var fxLabel = GetFreeLabel();
            if (fxLabel != null)
            {
                fxLabel.ShowLabel(FxLabel.LabelType.Crit, position, 1.5f);
            }
        }

        FxLabel GetFreeLabel()
        {
            for (int i = 0; i < labels.Count; i++)
            {
                if (!labels[i].IsRunning)
                {
                    return labels[i];
                }
            }
            return null;
        }

        FxHealLabel GetFreeHealLabel()
        {
            for (int i = 0; i < fxHealIcons.Length; i++)
            {
                if (!fxHealIcons[i].IsRunning)
                {
                    return fxHealIcons[i];
                }
            }
            return null;
        }
    }
}
