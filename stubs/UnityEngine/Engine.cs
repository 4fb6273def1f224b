// Stand-in for the Unity engine's player loop: scene load, messages, coroutines, Invoke,
// Destroy, Instantiate, layout and injected input. The host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<double, Object>> destroyQueue = new List<KeyValuePair<double, Object>>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly Dictionary<string, GameObject> resources = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();
        static bool loaded;
        internal static int frameCount;
        static bool endOfFramePhase;
        public static bool quitRequested;
        /// <summary>Every Debug line of this run, for tests to read.</summary>
        public static readonly List<string> log = new List<string>();

        class InvokeCall { public MonoBehaviour owner; public string method; public double due; }

        // ---------------------------------------------------------------- lifetime
        /// <summary>Starts afresh: no objects, time 0, prefs in memory (or in the file given).</summary>
        public static void Reset(string prefsFile = null)
        {
            if (loaded) foreach (Transform root in roots.ToArray()) DestroyNow(root.gameObject);
            Social.Reset();
            objects.Clear(); roots.Clear(); components.Clear(); coroutines.Clear();
            destroyQueue.Clear(); invokes.Clear(); resources.Clear(); log.Clear();
            loaded = false; frameCount = 0; quitRequested = false; endOfFramePhase = false;
            Input.Clear();
            PlayerPrefs.Open(prefsFile);
            EventSystem.current = null;
            Camera.main = null;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            roots.Add(go.transform);
        }

        internal static int RootIndex(Transform t) { return roots.IndexOf(t); }

        /// <summary>Scene load: Awake and OnEnable on every active component, in creation order.</summary>
        public static void Load()
        {
            loaded = true;
            foreach (Component c in components.ToArray())
                if (!c.destroyed && !c.awoken && c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            c.awoken = true;
            Send(c, "Awake");
            Behaviour b = c as Behaviour;
            if (b != null && b._enabled && !c.destroyed && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            components.Add(c);
            Serializer.ApplyDefaults(c);
            if (loaded && go.activeInHierarchy) Wake(c);
            return c;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go._activeSelf == value) return;
            bool wasActive = go.activeInHierarchy;
            go._activeSelf = value;
            HierarchyChanged(go, wasActive);
        }

        /// <summary>Runs Awake/OnEnable or OnDisable on the subtree whose active state changed.</summary>
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!loaded || wasActive == now) return;
            if (now) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !go.activeInHierarchy) continue;
                if (!c.awoken) Wake(c);
                else if (c is Behaviour && ((Behaviour)c)._enabled) Send(c, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject._activeSelf) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour) StopAllCoroutines((MonoBehaviour)c);
                if (c.awoken && !c.destroyed && c is Behaviour && ((Behaviour)c)._enabled) Send(c, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject._activeSelf) Deactivate(child.gameObject);
        }

        // ---------------------------------------------------------------- messages
        static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            MethodInfo found;
            if (messageCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
                if (found != null) break;
            }
            messageCache[key] = found;
            return found;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) { BuiltIn(c, message); return; }
            MethodInfo m = FindMessage(c.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        static void BuiltIn(Component c, string message)
        {
            if (message == "Update" && c is AudioSource) ((AudioSource)c).Tick();
            if (message == "Update" && c is Animator) ((Animator)c).Tick();
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Sends OnApplicationFocus to every active behaviour.</summary>
        public static void Focus(bool hasFocus)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && ((Behaviour)c).isActiveAndEnabled && c.awoken) Send(c, "OnApplicationFocus", hasFocus);
        }

        // ---------------------------------------------------------------- frames
        /// <summary>One frame of 1/30 s: input, Start, Update, Invoke, coroutines, LateUpdate,
        /// Destroy, layout, then end-of-frame coroutines.</summary>
        public static void Frame()
        {
            frameCount++;
            EventSystem.Dispatch();
            Component[] all = components.ToArray();
            foreach (Component c in all)
                if (c is Behaviour && !c.started && c.awoken && ((Behaviour)c).isActiveAndEnabled) { c.started = true; Send(c, "Start"); }
            foreach (Component c in all)
                if (c.started && ((Behaviour)c).isActiveAndEnabled) Send(c, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (Component c in all)
                if (c.started && ((Behaviour)c).isActiveAndEnabled) Send(c, "LateUpdate");
            ProcessDestroys();
            LayoutGroup.LayoutAll();
            endOfFramePhase = true;
            RunCoroutines(true);
            endOfFramePhase = false;
            ProcessDestroys();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) { co.kind = 1; co.waitTime = TimeNow + ((WaitForSeconds)y).seconds - 1e-4; }
                else if (y is WaitForEndOfFrame) { co.kind = 2; co.waitFrame = endOfFramePhase ? frameCount + 1 : frameCount; }
                else if (y is Coroutine) { co.kind = 3; co.waitFor = (Coroutine)y; }
                else { co.kind = 0; co.waitFrame = frameCount + 1; }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { Finish(co); continue; }
                bool ready;
                if (endOfFrame) ready = co.kind == 2 && co.waitFrame <= frameCount;
                else if (co.kind == 0) ready = co.waitFrame <= frameCount;
                else if (co.kind == 1) ready = TimeNow >= co.waitTime;
                else if (co.kind == 3) ready = co.waitFor == null || co.waitFor.done;
                else ready = false;
                if (ready) Step(co);
            }
        }

        internal static double TimeNow { get { return frameCount * (double)FrameTime; } }

        internal static void StopCoroutine(Coroutine co) { if (co != null) Finish(co); }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, owner)) Finish(co);
        }

        // ---------------------------------------------------------------- Invoke
        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new InvokeCall { owner = owner, method = method, due = TimeNow + time - 1e-4 });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (!invokes.Contains(call) || TimeNow < call.due) continue;
                invokes.Remove(call);
                if (!call.owner.destroyed) Send(call.owner, call.method);
            }
        }

        // ---------------------------------------------------------------- Destroy
        internal static void QueueDestroy(Object obj, float seconds)
        {
            if (obj is null || obj.destroyed) return;
            destroyQueue.Add(new KeyValuePair<double, Object>(TimeNow + seconds - 1e-4, obj));
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<double, Object> entry in destroyQueue.ToArray())
            {
                if (TimeNow < entry.Key) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Value);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                Transform t = go.transform;
                if (t._parent != null) t._parent.children.Remove(t); else roots.Remove(t);
                MarkDestroyed(go);
            }
            else if (obj is Transform) { DestroyNow(((Transform)obj).gameObject); }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                if (c.awoken && c is Behaviour && ((Behaviour)c).isActiveAndEnabled) Send(c, "OnDisable");
                if (c is MonoBehaviour) { StopAllCoroutines((MonoBehaviour)c); CancelInvoke((MonoBehaviour)c, null); }
                if (c.awoken) Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour) { StopAllCoroutines((MonoBehaviour)c); CancelInvoke((MonoBehaviour)c, null); }
                if (c.awoken) Send(c, "OnDestroy");
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components) { c.destroyed = true; components.Remove(c); }
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---------------------------------------------------------------- Instantiate
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is GameObject ? (GameObject)(Object)original : ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoaded = loaded;
            loaded = false;
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) Serializer.Copy((Component)pair.Key, (Component)pair.Value, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            loaded = wasLoaded;
            if (loaded && clone.activeInHierarchy) Activate(clone);
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go._activeSelf = source._activeSelf;
            go.layer = source.layer;
            Transform st = source.transform, t = go.transform;
            t.localPosition = st.localPosition; t.localScale = st.localScale; t.localEulerAngles = st.localEulerAngles;
            ((RectTransform)t).sizeDelta = ((RectTransform)st).sizeDelta;
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = AddComponent(go, c.GetType());
                if (copy is Behaviour) ((Behaviour)copy)._enabled = ((Behaviour)c)._enabled;
                map[c] = copy;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(t, false);
            }
            return go;
        }

        // ---------------------------------------------------------------- Find and Resources
        internal static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                GameObject go = FindPath(name.TrimStart('/'));
                return go != null && go.activeInHierarchy ? go : null;
            }
            foreach (GameObject go in objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>The object at a path of names from the root down, active or not.</summary>
        public static GameObject FindPath(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (Transform r in roots)
                if (r != null && r.gameObject.name == parts[0])
                {
                    if (parts.Length == 1) return r.gameObject;
                    Transform found = r.Find(parts[1]);
                    if (found != null) return found.gameObject;
                }
            return null;
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform p = go.transform._parent; p != null; p = p._parent) path = p.gameObject.name + "/" + path;
            return path;
        }

        public static List<Transform> Roots { get { return new List<Transform>(roots); } }

        public static void RegisterResource(string path, GameObject prefab) { resources[path] = prefab; }
        internal static GameObject LoadResource(string path)
        {
            GameObject go;
            return resources.TryGetValue(path, out go) ? go : null;
        }

        // ---------------------------------------------------------------- input the host injects
        /// <summary>Pointer down on the object this frame; pointer up and click on the next.</summary>
        public static void Tap(GameObject target)
        {
            EventSystem.pendingDown = target;
            Frame();
            Input.mouseUp = true;
            EventSystem.pendingUp = target;
            Frame();
        }

        /// <summary>A finger at pixel x,y: began, then ended on the next frame.</summary>
        public static void Touch(float x, float y)
        {
            Input.touches.Add(new Touch { position = new Vector2(x, y), phase = TouchPhase.Began });
            Frame();
            Input.touches.Add(new Touch { position = new Vector2(x, y), phase = TouchPhase.Ended });
            Frame();
        }

        /// <summary>Touch 0 moves across the object by dx pixels over a few frames, sending drag
        /// and then drop to its handlers.</summary>
        public static void Drag(GameObject target, float dx)
        {
            Vector2 start = EventSystem.ScreenOf(target);
            const int steps = 6;
            Input.touches.Add(new Touch { position = start, phase = TouchPhase.Began });
            Frame();
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = start + new Vector2(dx * i / steps, 0);
                Input.touches.Add(new Touch { position = p, phase = TouchPhase.Moved, deltaPosition = new Vector2(dx / steps, 0) });
                EventSystem.pendingDrag = target; EventSystem.dragStart = start;
                Frame();
            }
            Input.touches.Add(new Touch { position = start + new Vector2(dx, 0), phase = TouchPhase.Ended });
            EventSystem.pendingDrop = target; EventSystem.dragStart = start;
            Frame();
        }

        public static void Key(KeyCode key)
        {
            Input.keysDown.Add(key); Input.keysHeld.Add(key);
            Frame();
            Input.keysHeld.Remove(key); Input.keysUp.Add(key);
            Frame();
        }
    }
}
