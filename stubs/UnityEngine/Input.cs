// Stand-in for the Unity engine (not rebuilt): Input state (set by Host commands), touches, key codes and pointer events.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        C = 99,
        LeftControl = 306,
        LeftAlt = 308
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
    }

    /// <summary>One pointer (mouse button 0 = finger 0) and the keyboard, driven by Host.Tap/Hold/Drag/Key.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseHeld;
        internal static bool mouseDown;
        internal static readonly List<Touch> touchList = new List<Touch>();
        /// <summary>Pointer events the host queued for the next frame, sent before Update as the EventSystem does.</summary>
        internal static readonly List<Action> pointerEvents = new List<Action>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();
        public static Touch GetTouch(int index) => touchList[index];

        internal static void DispatchPointerEvents()
        {
            Action[] events = pointerEvents.ToArray();
            pointerEvents.Clear();
            foreach (Action e in events)
            {
                e();
            }
        }

        /// <summary>Ends the one-frame states: key/button down, touches that ended.</summary>
        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touchList.Count; i++)
            {
                Touch t = touchList[i];
                t.phase = TouchPhase.Stationary;
                touchList[i] = t;
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>True when the point lies within the rect's world position ± sizeDelta/2 times its lossy scale.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 center = rect.position;
            Vector3 scale = rect.lossyScale;
            float halfWidth = Math.Abs(rect.sizeDelta.x * scale.x) / 2;
            float halfHeight = Math.Abs(rect.sizeDelta.y * scale.y) / 2;
            return Math.Abs(screenPoint.x - center.x) <= halfWidth && Math.Abs(screenPoint.y - center.y) <= halfHeight;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        /// <summary>The object under the pointer (the one the host command names).</summary>
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public static class ExecuteEvents
    {
        /// <summary>The first object up the parent chain with an active, enabled component handling T.</summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                foreach (T handler in t.gameObject.GetComponents<T>())
                {
                    if (CanReceive(handler)) return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>Calls the handler on every active, enabled component of the object that implements T.</summary>
        public static bool Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            if (target == null) return false;
            bool any = false;
            foreach (T handler in target.GetComponents<T>())
            {
                if (!CanReceive(handler)) continue;
                any = true;
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return any;
        }

        /// <summary>Sends to the handler found up the chain from root; returns the object that got it.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> call) where T : IEventSystemHandler
        {
            GameObject target = GetEventHandler<T>(root);
            Execute(target, call);
            return target;
        }

        private static bool CanReceive(object handler)
        {
            return handler is Behaviour b ? b.isActiveAndEnabled : handler is Component c && c.gameObject.activeInHierarchy;
        }
    }
}
