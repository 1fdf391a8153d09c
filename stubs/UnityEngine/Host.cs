// Stand-in for the Unity engine (not rebuilt): the host API the start and the tests drive the engine stand-in with.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EngineStandIn
{
    /// <summary>
    /// Drives the engine stand-in: scenes, prefabs, the frame loop, input and a text view of the UI.
    /// </summary>
    public static class Host
    {
        private const int DragSteps = 18;

        /// <summary>Set by Application.Quit: the run should end.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Raised every frame after MonoBehaviour.Update.</summary>
        public static event Action FrameUpdate
        {
            add => Engine.FrameUpdate += value;
            remove => Engine.FrameUpdate -= value;
        }

        /// <summary>build creates the scene's root objects; life cycle is deferred until it returns.</summary>
        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes[name] = build;
        }

        /// <summary>Replaces the scene at the next frame, as SceneManager.LoadSceneAsync does.</summary>
        public static void LoadScene(string name)
        {
            Engine.RequestScene(name);
        }

        /// <summary>An asset: takes no part in the frame loop until Instantiate'd.</summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            Engine.MakeAsset(go);
            return go;
        }

        /// <summary>Fills the component's null serialized fields now (see common rules), before its Awake.</summary>
        public static void AutoFill(Component c)
        {
            bool wasBuilding = Engine.building;
            Engine.building = true;
            try
            {
                EngineStandIn.AutoFill.Fill(c);
            }
            finally
            {
                Engine.building = wasBuilding;
            }
            Engine.Sync(c.gameObject);
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        /// <summary>Runs frames for the given real (unscaled) seconds; stops early when quit is requested.</summary>
        public static void Wait(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            do
            {
                Frame();
            }
            while (Time.unscaledTime < end && !QuitRequested);
        }

        /// <summary>Active object by a path of names joined by '/'; the tail of its full path is enough.</summary>
        public static GameObject Find(string path)
        {
            GameObject found = FindOrNull(path);
            if (found == null) throw new ArgumentException("Host.Find: no active object at '" + path + "'");
            return found;
        }

        private static GameObject FindOrNull(string path)
        {
            string[] wanted = path.Split('/');
            List<string> names = new List<string>();
            foreach (GameObject root in Engine.roots.ToArray())
            {
                GameObject found = FindIn(root, wanted, names);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject FindIn(GameObject go, string[] wanted, List<string> names)
        {
            if (!go.activeInHierarchy) return null;
            names.Add(go.name);
            try
            {
                if (EndsWith(names, wanted)) return go;
                foreach (Transform child in go.transform)
                {
                    GameObject found = FindIn(child.gameObject, wanted, names);
                    if (found != null) return found;
                }
                return null;
            }
            finally
            {
                names.RemoveAt(names.Count - 1);
            }
        }

        private static bool EndsWith(List<string> names, string[] wanted)
        {
            if (wanted.Length > names.Count) return false;
            for (int i = 1; i <= wanted.Length; i++)
            {
                if (names[names.Count - i] != wanted[wanted.Length - i]) return false;
            }
            return true;
        }

        /// <summary>A finger press on the object for one frame, then the release and click the next.</summary>
        public static void Tap(GameObject go)
        {
            PointerEventData data = Press(go);
            Release(go, data, true);
        }

        /// <summary>Press, keep held for the given seconds while frames run, then release and click.</summary>
        public static void Hold(GameObject go, float seconds)
        {
            PointerEventData data = Press(go);
            Wait(seconds);
            Release(go, data, true);
        }

        /// <summary>Press on the object, move the pointer by (dx, dy) over about 0.3 s, release without a click.</summary>
        public static void Drag(GameObject go, float dx, float dy)
        {
            PointerEventData data = Press(go);
            GameObject dragTarget = null;
            Vector2 start = data.pressPosition;
            for (int i = 1; i <= DragSteps; i++)
            {
                Vector2 position = start + new Vector2(dx, dy) * i / DragSteps;
                Input.mousePosition = position;
                SetTouch(TouchPhase.Moved);
                bool first = i == 1;
                Input.pointerEvents.Add(() =>
                {
                    data.position = position;
                    if (first) dragTarget = ExecuteEvents.GetEventHandler<IDragHandler>(go);
                    ExecuteEvents.Execute<IDragHandler>(dragTarget, h => h.OnDrag(data));
                });
                Frame();
            }
            Release(go, data, false);
        }

        private static PointerEventData Press(GameObject go)
        {
            Vector2 position = go.transform.position;
            RaycastResult hit = new RaycastResult { gameObject = go };
            PointerEventData data = new PointerEventData { position = position, pressPosition = position, pointerCurrentRaycast = hit };
            Input.mouseHeld = true;
            Input.mouseDown = true;
            Input.mousePosition = position;
            SetTouch(TouchPhase.Began);
            Input.pointerEvents.Add(() =>
            {
                ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            });
            Frame();
            return data;
        }

        private static void Release(GameObject go, PointerEventData data, bool click)
        {
            Input.mouseHeld = false;
            SetTouch(TouchPhase.Ended);
            Input.pointerEvents.Add(() =>
            {
                ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(go, h => h.OnPointerUp(data));
                if (click) ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            });
            Frame();
        }

        private static void SetTouch(TouchPhase phase)
        {
            Input.touchList.Clear();
            Input.touchList.Add(new Touch { phase = phase, pressure = 1f, maximumPossiblePressure = 1f });
        }

        /// <summary>Key down for one frame, up the next.</summary>
        public static void Key(KeyCode key)
        {
            Input.keysHeld.Add(key);
            Input.keysDown.Add(key);
            Frame();
            Input.keysHeld.Remove(key);
            Frame();
        }

        /// <summary>OnApplicationPause(true) to every live MonoBehaviour of an active object.</summary>
        public static void Pause()
        {
            Engine.SendToAll("OnApplicationPause", true);
        }

        /// <summary>OnApplicationPause(false) to every live MonoBehaviour of an active object.</summary>
        public static void Resume()
        {
            Engine.SendToAll("OnApplicationPause", false);
        }

        /// <summary>
        /// The visible UI as text: every active object, two spaces per level, with ` "text"` for a Text,
        /// ` [sprite:NAME]` for an Image with a sprite and ` (button)` for an enabled Button.
        /// Objects whose name starts with '[' are left out with their children.
        /// </summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Engine.roots.ToArray())
            {
                ShowTree(root, 0, sb);
            }
            return sb.ToString();
        }

        private static void ShowTree(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy || go.name.StartsWith("[")) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Text text && text.enabled)
                {
                    sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
                }
                else if (c is Image image && image.enabled && image.sprite != null)
                {
                    sb.Append(" [sprite:").Append(image.sprite.name).Append(']');
                }
                else if (c is Button button && button.enabled)
                {
                    sb.Append(" (button)");
                }
            }
            sb.Append('\n');
            foreach (Transform child in go.transform)
            {
                ShowTree(child.gameObject, depth + 1, sb);
            }
        }
    }
}
