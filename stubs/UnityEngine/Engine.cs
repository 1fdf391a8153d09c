// Stand-in for the Unity engine (not rebuilt): the runtime behind the stand-in – life cycle, coroutines, frame loop, scenes, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace EngineStandIn
{
    /// <summary>
    /// The state of the running "player": scene roots, coroutines, pending destroys and the frame loop.
    /// The game never sees this class; the start drives it through Host.
    /// </summary>
    internal static class Engine
    {
        /// <summary>Root objects of the scene, in hierarchy order.</summary>
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
        private static string pendingScene;

        /// <summary>While a scene is being built, no life-cycle message is sent.</summary>
        internal static bool building;
        private static readonly List<Component> builtComponents = new List<Component>();

        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrameReal = -1;
        private const double FramePeriod = 1.0 / 60.0;

        // ---------------------------------------------------------------- hierarchy

        internal static void AddRoot(GameObject go)
        {
            roots.Add(go);
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            if (t.parentTransform != null)
            {
                t.parentTransform.children.Remove(t);
            }
            else
            {
                roots.Remove(t.gameObject);
            }
            t.parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(t);
            }
            else if (!t.gameObject.isAsset)
            {
                roots.Add(t.gameObject);
            }
        }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            roots.Remove(go);
        }

        /// <summary>Every live component of the loaded objects, in hierarchy order.</summary>
        internal static List<Component> LiveComponents()
        {
            List<Component> result = new List<Component>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root, result);
            }
            return result;
        }

        private static void Collect(GameObject go, List<Component> result)
        {
            foreach (Component c in go.components)
            {
                if (!c.destroyed) result.Add(c);
            }
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, result);
            }
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (Component c in LiveComponents())
            {
                if (c is MonoBehaviour mb && mb.onEnabled) result.Add(mb);
            }
            return result;
        }

        // ---------------------------------------------------------------- life cycle

        internal static void ComponentAdded(Component c)
        {
            if (building)
            {
                builtComponents.Add(c);
            }
            Sync(c.gameObject);
        }

        /// <summary>
        /// Brings the object's behaviours (and its children's) in line with its state: Awake when it
        /// first comes alive, OnEnable/OnDisable when active-and-enabled changes. Deactivation stops coroutines.
        /// </summary>
        internal static void Sync(GameObject go)
        {
            if (building || go == null) return;
            SyncTree(go);
        }

        private static void SyncTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                bool active = go.activeInHierarchy;
                if (active && !mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                    active = go.activeInHierarchy;
                }
                if (active && mb.enabled && !mb.onEnabled && !mb.destroyed)
                {
                    mb.onEnabled = true;
                    Send(mb, "OnEnable");
                }
                else if ((!active || !mb.enabled) && mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Send(mb, "OnDisable");
                }
                if (!go.activeInHierarchy)
                {
                    StopAllCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SyncTree(child.gameObject);
            }
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a Unity message (Awake, Update...) of any visibility; exceptions are logged as Unity does.</summary>
        internal static object Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void SendToAll(string name, params object[] args)
        {
            foreach (Component c in LiveComponents())
            {
                if (c is MonoBehaviour mb && mb.awoken && c.gameObject.activeInHierarchy) Send(mb, name, args);
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            pendingDestroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeSelfFlag)
            {
                go.activeSelfFlag = false;
                SyncTree(go);
            }
            DestroyTree(go);
            Transform t = go.transform;
            if (t.parentTransform != null) t.parentTransform.children.Remove(t);
            roots.Remove(go);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                StopAndForget(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.destroyed = true;
        }

        private static void StopAndForget(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            // A Transform is skipped silently here, while Unity also keeps it but logs an error
            // that a Transform can't be destroyed.
            if (c.destroyed || c is Transform) return;
            if (c is MonoBehaviour mb && mb.onEnabled)
            {
                mb.onEnabled = false;
                Send(mb, "OnDisable");
            }
            StopAndForget(c);
            c.gameObject.components.Remove(c);
        }

        private static void ProcessDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs the coroutine up to its next yield and notes what it waits for.</summary>
        private static void Step(Coroutine c)
        {
            while (!c.finished)
            {
                object current;
                try
                {
                    if (!c.routine.MoveNext())
                    {
                        Finish(c);
                        return;
                    }
                    current = c.routine.Current;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                c.waitFor = current;
                c.yieldFrame = Time.frameCount;
                if (current is WaitForSeconds w)
                {
                    c.resumeTime = Time.time + w.seconds;
                    return;
                }
                if (current is IEnumerator nested)
                {
                    Coroutine child = StartCoroutine(c.owner, nested);
                    if (child == null) return;
                    child.nested = true;
                    c.waitFor = child;
                    current = child;
                }
                if (current is Coroutine awaited)
                {
                    if (awaited.finished) continue;
                    awaited.waitingParent = c;
                }
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.finished = true;
            coroutines.Remove(c);
            Coroutine parent = c.waitingParent;
            if (parent != null && !parent.finished && parent.waitFor == c)
            {
                Step(parent);
            }
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null || c.finished) return;
            c.finished = true;
            coroutines.Remove(c);
            if (c.waitFor is Coroutine child && child.nested)
            {
                StopCoroutine(child);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, owner)) StopCoroutine(c);
            }
        }

        private enum Phase
        {
            Fixed,
            AfterUpdate
        }

        private static void ResumeCoroutines(Phase phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished) continue;
                object w = c.waitFor;
                bool laterFrame = c.yieldFrame < Time.frameCount;
                bool resume;
                if (w is WaitForFixedUpdate)
                {
                    resume = phase == Phase.Fixed && laterFrame;
                }
                else if (phase != Phase.AfterUpdate || !laterFrame || w is Coroutine)
                {
                    resume = false;
                }
                else if (w is WaitForSeconds)
                {
                    resume = Time.time >= c.resumeTime;
                }
                else if (w is YieldInstruction y)
                {
                    resume = !y.keepWaiting;
                }
                else
                {
                    resume = true;
                }
                if (resume) Step(c);
            }
        }

        // ---------------------------------------------------------------- scenes

        internal static AsyncOperation RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                // An unregistered scene name throws here, whereas Unity does not throw but logs an
                // error that the scene is not in the build settings and loads nothing.
                throw new ArgumentException("Scene '" + name + "' is not registered (Host.RegisterScene).");
            }
            pendingScene = name;
            AsyncOperation op = new AsyncOperation();
            pendingOperations.Add(op);
            return op;
        }

        private static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject root in roots.ToArray())
            {
                DestroyGameObject(root);
            }
            Build(scenes[name]);
            foreach (AsyncOperation op in pendingOperations)
            {
                op.Complete();
            }
            pendingOperations.Clear();
        }

        /// <summary>Runs a scene build with life cycle deferred, fills serialized fields, then brings the objects alive.</summary>
        internal static void Build(Action build)
        {
            building = true;
            try
            {
                build();
                foreach (Component c in builtComponents.ToArray())
                {
                    AutoFill.Fill(c);
                }
            }
            finally
            {
                building = false;
                builtComponents.Clear();
            }
            foreach (GameObject root in roots.ToArray())
            {
                Sync(root);
            }
        }

        // ---------------------------------------------------------------- frame loop

        internal static event Action FrameUpdate;

        private static void RaiseFrameUpdate()
        {
            try
            {
                FrameUpdate?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>One frame, at the real clock's pace (about 60 a second).</summary>
        internal static void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            if (lastFrameReal >= 0)
            {
                double wait = lastFrameReal + FramePeriod - now;
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                    now = clock.Elapsed.TotalSeconds;
                }
            }
            float dt = lastFrameReal < 0 ? (float)FramePeriod : (float)Math.Min(now - lastFrameReal, 1.0 / 3.0);
            lastFrameReal = now;
            Time.Advance(dt);

            if (pendingScene != null)
            {
                LoadPendingScene();
            }

            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started || !mb.onEnabled) continue;
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine)
                {
                    StartCoroutine(mb, routine);
                }
            }

            // WaitForFixedUpdate resumes at most once a frame here, before Update, whereas Unity
            // resumes it after each fixed step, which can happen zero or several times in one
            // frame.
            ResumeCoroutines(Phase.Fixed);
            Input.DispatchPointerEvents();

            // Only Start and Update are sent as per-frame messages by this loop, unlike Unity,
            // which also calls FixedUpdate and LateUpdate.
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && mb.onEnabled) Send(mb, "Update");
            }
            RaiseFrameUpdate();
            ResumeCoroutines(Phase.AfterUpdate);
            Input.EndFrame();
            ProcessDestroys();
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from) Serialization.CopyFields(from, (Component)pair.Value, map);
                }
                if (parent != null)
                {
                    clone.transform.SetParent(parent, false);
                }
            }
            finally
            {
                building = wasBuilding;
            }
            if (wasBuilding)
            {
                foreach (Object o in map.Values)
                {
                    if (o is Component c) builtComponents.Add(c);
                }
            }
            Sync(clone);
            return original is Component ? map[original] : clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObjectRef = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }
}
