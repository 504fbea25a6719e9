// Stand-in for the Unity engine: the player loop. Engine is not Unity's API: it is the part
// that the host drives (scenes by name, frames, focus, keys, tilt and pointer events).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<double, Action>> timers = new List<KeyValuePair<double, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static List<GameObject> unwoken;
        internal static double time, sinceLoad, fixedTime;
        static int frame;
        internal static bool building, buildingAssets;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static string activeScene = "";

        /// <summary>Set by Application.Quit: the host stops.</summary>
        public static bool quit;
        /// <summary>Every line logged, for whoever drives the engine.</summary>
        public static readonly List<string> log = new List<string>();
        public static Action<string> onLog = Console.WriteLine;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Objects made inside build are assets (prefabs): never woken, kept across scenes.</summary>
        public static GameObject Asset(Func<GameObject> build)
        {
            buildingAssets = true;
            try { return build(); } finally { buildingAssets = false; }
        }

        /// <summary>Loads the first scene at once; it wakes with Wake or the first frame.</summary>
        public static void Start(string scene)
        {
            if (!scenes.ContainsKey(scene)) { Debug.LogError("Scene '" + scene + "' is not in the build"); return; }
            Load(scene);
        }

        /// <summary>Clears every object, timer and setting, as a new run of the app.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) Destroy(go);
            objects.Clear(); timers.Clear(); keysDown.Clear(); log.Clear();
            pendingScene = null; unwoken = null; activeScene = ""; quit = false;
            time = sinceLoad = fixedTime = 0; frame = 0;
            PlayerPrefs.prefs.Clear();
            Input.acceleration = new Vector3(0, 0, -1);
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        public static IEnumerable<GameObject> Objects()
        {
            foreach (var go in objects.ToArray()) if (!go.destroyed) yield return go;
        }

        internal static void Log(string line) { log.Add(line); onLog?.Invoke(line); }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            pendingScene = name;
        }

        static void Load(string name)
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.keep) Destroy(go);
            activeScene = name;
            sinceLoad = 0;
            Debug.Log("Scene loaded: " + name);
            int first = objects.Count;
            building = true;
            try { scenes[name](); } finally { building = false; }
            unwoken = objects.GetRange(first, objects.Count - first);
        }

        /// <summary>Wakes a loaded scene's objects, all in place with their Inspector values:
        /// at the next frame, or before the host's next command that is not an Inspector value.</summary>
        public static void Wake()
        {
            if (unwoken == null) return;
            var made = unwoken;
            unwoken = null;
            foreach (var go in made) go.live = !go.destroyed;
            foreach (var go in made) if (go.transform.parent == null && !go.destroyed) Activate(go);
        }

        /// <summary>One frame of dt seconds of game time: Start, FixedUpdate, Update, timers,
        /// coroutines, end of frame, then a scene load that was asked for.</summary>
        public static void Step(float dt)
        {
            Wake();
            time += dt; sinceLoad += dt; frame++;
            Time.deltaTime = dt;
            foreach (var b in Behaviours())
                if (!b.started && Alive(b)) { b.started = true; Call(b, "Start"); }
            fixedTime += dt;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                foreach (var b in Behaviours()) if (b.started && Alive(b)) Call(b, "FixedUpdate");
            }
            foreach (var b in Behaviours()) if (b.started && Alive(b)) Call(b, "Update");
            foreach (var t in timers.ToArray())
                if (t.Key <= time + 1e-6) { timers.Remove(t); t.Value(); }
            Resume(false);
            Resume(true);
            keysDown.Clear();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var b in Behaviours())
                foreach (var co in b.coroutines.ToArray())
                {
                    if (!Alive(b) || !b.coroutines.Contains(co) || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                    // Any yielded value other than WaitForSeconds or WaitForEndOfFrame, such as
                    // the Coroutine returned by StartCoroutine, resumes on the next frame. Unity
                    // instead waits for a yielded Coroutine to finish.
                    if (co.wait is WaitForSeconds ? co.resumeAt <= time + 1e-6 : (endOfFrame || co.frame < frame)) Advance(b, co);
                }
        }

        internal static void Advance(MonoBehaviour b, Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { b.coroutines.Remove(co); return; }
            co.wait = co.routine.Current;
            co.frame = frame;
            if (co.wait is WaitForSeconds w) co.resumeAt = time + w.seconds;
        }

        internal static void After(float seconds, Action action)
        {
            timers.Add(new KeyValuePair<double, Action>(time + seconds, action));
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in Objects())
                if (go.live && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabledCalled && b.gameObject.activeInHierarchy; }

        internal static void Activate(GameObject go)
        {
            go.live = true;
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Enable(c);
            foreach (var child in go.transform.children.ToArray()) if (child.gameObject.active) Activate(child.gameObject);
        }

        internal static void Enable(Component c)
        {
            if (!(c is MonoBehaviour b) || !c.gameObject.activeInHierarchy || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (!b.enabledCalled && c.gameObject.activeInHierarchy) { b.enabledCalled = true; Call(b, "OnEnable"); }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && b.enabledCalled)
                {
                    b.enabledCalled = false;
                    b.coroutines.Clear();
                    Call(b, "OnDisable");
                }
            foreach (var child in go.transform.children.ToArray()) if (child.gameObject.active) Deactivate(child.gameObject);
        }

        /// <summary>
        /// Destroying here never calls OnDestroy, and removing a component does not call its
        /// OnDisable either. Unity calls OnDisable on an enabled MonoBehaviour that is destroyed,
        /// then OnDestroy. The same holds for the old scene's objects that Load destroys.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            if (go.live && go.activeInHierarchy) Deactivate(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject clone;
            try { clone = CloneTree(original, null, map); } finally { building = wasBuilding; }
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            if (!building) Activate(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
            go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            if (parent != null) go.transform.SetParent(parent);
            foreach (var child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>
        /// Every instance field is copied, private ones included, and the copy is shallow, so a
        /// list or array field is shared between the original and the clone. Unity's Instantiate
        /// carries over only serialized fields and gives the clone its own copies of serialized
        /// lists and arrays.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    var value = f.GetValue(src);
                    if (value is Object o && map.TryGetValue(o, out var mapped)) value = mapped;
                    f.SetValue(dst, value);
                }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = type.FullName + "." + name;
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) { found = m; break; }
            return methods[key] = found;
        }

        static void Call(MonoBehaviour b, string name) { Call(b, FindMethod(b.GetType(), name), null); }

        internal static void Call(Component target, MethodInfo m, object[] args)
        {
            if (m == null) return;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        /// <summary>The phone gains or loses focus: OnApplicationFocus on every active script.</summary>
        public static void Focus(bool focus)
        {
            foreach (var b in Behaviours())
                if (Alive(b)) Call(b, FindMethod(b.GetType(), "OnApplicationFocus"), new object[] { focus });
        }

        /// <summary>A key pressed during the next frame.</summary>
        public static void Key(KeyCode key) { keysDown.Add(key); }

        public static void Tilt(float x, float y) { Input.acceleration = new Vector3(x, y, -1); }

        /// <summary>Sends a pointer event of handler type T to target, or to the nearest parent
        /// that handles it, as the event system does. Nothing reaches an inactive object or one
        /// under a CanvasGroup that does not block raycasts.</summary>
        public static bool Pointer<T>(GameObject target, Vector2 position, Action<T, PointerEventData> send) where T : class, IEventSystemHandler
        {
            if (!target || !target.activeInHierarchy) return false;
            for (var t = target.transform; t != null; t = t.parent)
            {
                var group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts) return false;
            }
            var data = new PointerEventData { position = position };
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.FindAll(c => c is T);
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) send(h as T, data);
                return true;
            }
            return false;
        }

        public static bool PointerDown(GameObject target, Vector2 p) { return Pointer<IPointerDownHandler>(target, p, (h, d) => h.OnPointerDown(d)); }
        public static bool Drag(GameObject target, Vector2 p) { return Pointer<IDragHandler>(target, p, (h, d) => h.OnDrag(d)); }
        public static bool PointerUp(GameObject target, Vector2 p) { return Pointer<IPointerUpHandler>(target, p, (h, d) => h.OnPointerUp(d)); }
        public static bool PointerExit(GameObject target, Vector2 p) { return Pointer<IPointerExitHandler>(target, p, (h, d) => h.OnPointerExit(d)); }
        public static bool Click(GameObject target, Vector2 p) { return Pointer<IPointerClickHandler>(target, p, (h, d) => h.OnPointerClick(d)); }

        /// <summary>A tap: down, up and click at the object's position.</summary>
        public static void Tap(GameObject target)
        {
            Vector2 p = target ? (Vector2)target.transform.position : Vector2.zero;
            PointerDown(target, p);
            PointerUp(target, p);
            Click(target, p);
        }

        /// <summary>Every active object with its text, sprite or alpha, indented by depth.</summary>
        public static List<string> Show()
        {
            var lines = new List<string>();
            foreach (var go in Objects())
                if (go.transform.parent == null) Show(go, 0, lines);
            return lines;
        }

        static void Show(GameObject go, int depth, List<string> lines)
        {
            if (!go.activeInHierarchy || !go.live) return;
            var line = new string(' ', depth * 2) + go.name;
            foreach (var c in go.components)
            {
                if (c is UI.Text text) line += " text=\"" + text.text + "\"";
                if (c is UI.Image image && image.sprite) line += " sprite=" + image.sprite.name;
                if (c is CanvasGroup group) line += " alpha=" + group.alpha;
                if (c is UI.Button button && !button.interactable) line += " (not interactable)";
            }
            lines.Add(line);
            foreach (var child in go.transform.children) Show(child.gameObject, depth + 1, lines);
        }
    }
}
