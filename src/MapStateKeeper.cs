using System;
using System.Collections.Generic;

namespace DeadShell
{
    /// <summary>
    /// Remembers which map objects are explored.
    /// </summary>
    public class MapStateKeeper
    {
        public event Action<int> OnMapObjectExplored = delegate { };

        private readonly HashSet<int> explored = new HashSet<int>();

        /// <summary>
        /// Returns false, and raises nothing, for an object already explored.
        /// </summary>
        public bool Explore(int roomId)
        {
            if (!explored.Add(roomId))
                return false;
            OnMapObjectExplored(roomId);
            return true;
        }
    }
}
