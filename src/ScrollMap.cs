using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DeadShell
{
    /// <summary>
    /// The map's scroll area; a tap inside it is reported with the tapped object, such as a room
    /// icon.
    /// </summary>
    public class ScrollMap : MonoBehaviour, IPointerClickHandler
    {
        public event Action<GameObject> Tapped = delegate { };

        public void OnPointerClick(PointerEventData eventData)
        {
            Tapped(eventData.pointerCurrentRaycast.gameObject);
        }
    }
}
