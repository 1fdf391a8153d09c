using System.Collections.Generic;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Forms the level's outline: a connected set of grid cells grown from a start cell.
    /// </summary>
    public class ShellFormer
    {
        private static readonly int[] stepX = { 1, -1, 0, 0 };
        private static readonly int[] stepY = { 0, 0, 1, -1 };

        private List<Pair<int, int>> outline;

        public void Init()
        {
            outline = new List<Pair<int, int>>();
        }

        /// <summary>
        /// The first cell is the start cell; each later cell touches an earlier one, so the
        /// outline is connected. The list is reused by the next call.
        /// </summary>
        public List<Pair<int, int>> Form(Configuration configuration, int sizeX, int sizeY)
        {
            outline.Clear();
            bool[,] taken = new bool[sizeX, sizeY];
            int volume = Mathf.Min(Random.Range(configuration.volumeLimit.X, configuration.volumeLimit.Y + 1), sizeX * sizeY);

            int startX = Random.Range(0, sizeX);
            int startY = Random.Range(0, sizeY);
            taken[startX, startY] = true;
            outline.Add(new Pair<int, int>(startX, startY));

            while (outline.Count < volume)
            {
                Pair<int, int> from = outline[Random.Range(0, outline.Count)];
                int step = Random.Range(0, 4);
                int x = from.X + stepX[step];
                int y = from.Y + stepY[step];
                if (x >= 0 && x < sizeX && y >= 0 && y < sizeY && !taken[x, y])
                {
                    taken[x, y] = true;
                    outline.Add(new Pair<int, int>(x, y));
                }
            }
            return outline;
        }
    }
}
