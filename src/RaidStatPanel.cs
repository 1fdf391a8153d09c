using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    /// <summary>
    /// One line of the raid stats: a caption with the value and a bar filled by value over max.
    /// </summary>
    public class RaidStatPanel : MonoBehaviour
    {
        private const float BarWidth = 100f;

        [SerializeField]
        private Text value;
        [SerializeField]
        private WhiteBar bar;

        /// <summary>
        /// Shows "value/max", for example "3/5".
        /// </summary>
        public void InitBar(int current, int max)
        {
            InitBar(current + "/" + max, current, max);
        }

        public void InitBar(string text, int current, int max)
        {
            value.text = text;
            // A zero maximum gives an empty bar.
            bar.SetWidth(BarWidth * current / Mathf.Max(1, max));
        }
    }
}
