using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Weighted random pick: each pair's X is its weight, Y the dropped value.
    /// </summary>
    public static class DropManager<T>
    {
        public static T GenerateDrop(List<Pair<float, T>> drops)
        {
            float roll = Random.Range(0f, drops.Sum(d => d.X));
            foreach (var drop in drops)
            {
                if (roll < drop.X)
                    return drop.Y;
                roll -= drop.X;
            }
            return drops.Last(d => d.X > 0).Y;
        }
    }
}
