using System;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// The drag poller of DragGoldbox, reporting each drag step as a flick (world-space position
    /// and frame delta) and the release as the flick's end.
    /// </summary>
    public class SwitchMenuScroll : DragGoldbox
    {
        public event Action<Vector2, Vector2> OnFlick = delegate (Vector2 a, Vector2 b)
        {
        };

        public event Action OnFlickEnded = delegate
        {
        };

        private void Start()
        {
            OnDrag += (position, delta) => OnFlick(position, delta);
            OnDragEnded += () => OnFlickEnded();
        }
    }
}
