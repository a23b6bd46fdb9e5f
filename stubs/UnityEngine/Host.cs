// Stand-in for the Unity player loop (the engine can't run here): frames, messages, coroutines, Invoke, Destroy, triggers, scene loads, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
#pragma warning disable SYSLIB0050 // [NonSerialized] and [Serializable] are read as flags, like Unity's serializer does

namespace UnityEngine
{
    /// <summary>The frame loop that the host program and the tests drive.</summary>
    public static class Host
    {
        /// <summary>Simulated seconds per frame (Time.deltaTime).</summary>
        public static float Step { get; set; } = 0.1f;
        /// <summary>The folder Resources.Load reads.</summary>
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
        /// <summary>Where Debug.Log*, print and the Android bridge write, one line each.</summary>
        public static TextWriter Log { get; set; } = Console.Out;
        /// <summary>Raised once per frame after the Update messages and coroutines.</summary>
        public static event Action Ticked;
        /// <summary>The missing world scene's objects: GameObject.Find makes a placeholder for these names only.</summary>
        public static readonly HashSet<string> SceneObjects = new HashSet<string>();

        /// <summary>Destroys every object and clears time, caches, input and pending loads.</summary>
        public static void Reset() { Runtime.Reset(); }

        public static void Frame() { Runtime.Frame(); }

        /// <summary>Runs frames until that much simulated time has passed.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / Step - 1e-4);
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>
        /// A finger tap on go over the next two frames (Began, then Ended, at screen (100,100));
        /// Physics.Raycast hits go's collider (a BoxCollider is added when it has none).
        /// </summary>
        public static void Tap(GameObject go)
        {
            Collider c = go.GetComponent<Collider>();
            if ((object)c == null) c = go.AddComponent<BoxCollider>();
            Runtime.tapped = c;
            Input.QueueTap(new Vector2(100f, 100f));
        }

        /// <summary>The live root objects of the scene, oldest first (for listing and finding).</summary>
        public static GameObject[] Roots()
        {
            return Runtime.objects.FindAll(go => !go.destroyed && (object)go.m_transform.m_parent == null).ToArray();
        }

        internal static void RaiseTicked()
        {
            if (Ticked == null) return;
            foreach (Action a in Ticked.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { Debug.LogError(e); }
            }
        }
    }

    /// <summary>The runtime behind Host and the engine classes.</summary>
    internal static class Runtime
    {
        internal static int frame;
        internal static double time;
        static bool eofPassed;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static List<Action> nextFrame = new List<Action>();
        internal static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        internal static Collider tapped;
        static HashSet<long> overlaps = new HashSet<long>();

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public int minFrame;
        }

        // ---------------------------------------------------------------- frame loop

        internal static void Frame()
        {
            // Each frame adds exactly Host.Step to the clock, whatever real time passed; Unity
            // measures the elapsed time instead.
            frame++;
            time += Host.Step;
            eofPassed = false;
            Input.BeginFrame();
            AdvanceSceneLoads();

            List<Action> due = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in due)
            {
                try { a(); }
                catch (Exception e) { Debug.LogError(e); }
            }

            StepTriggers();

            Component[] snapshot = components.ToArray();
            foreach (Component c in snapshot)
                if (!c.started && Eligible(c))
                {
                    c.started = true;
                    Send(c, "Start");
                }
            foreach (Component c in snapshot)
                if (c.started && Eligible(c)) Send(c, "Update");

            RunInvokes();
            RunCoroutines(false);
            Host.RaiseTicked();
            eofPassed = true;
            RunCoroutines(true);

            Object[] doomed = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in doomed) DestroyNow(o);

            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(o => o.destroyed);
            cameras.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            bodies.RemoveAll(o => o.destroyed);
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && (object)go.m_transform.m_parent == null) DestroyNow(go);
            objects.Clear();
            components.Clear();
            cameras.Clear();
            colliders.Clear();
            bodies.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            nextFrame.Clear();
            sceneLoads.Clear();
            overlaps.Clear();
            tapped = null;
            frame = 0;
            time = 0;
            eofPassed = false;
            Resources.ClearCache();
            AssetBundle.ClearCache();
            Input.Reset();
        }

        internal static void OnNextFrame(Action a) { nextFrame.Add(a); }

        static bool Eligible(Component c)
        {
            if (c.destroyed || !c.awoken || !c.m_gameObject.activeInHierarchy) return false;
            Behaviour b = c as Behaviour;
            return (object)b == null || b.m_enabled;
        }

        // ---------------------------------------------------------------- messages

        static readonly Dictionary<(Type, string, Type), MethodInfo> s_messages = new Dictionary<(Type, string, Type), MethodInfo>();

        /// <summary>The most-derived declaration of a method by name (private too).</summary>
        internal static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            var key = (type, name, argType);
            MethodInfo found;
            if (s_messages.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (argType == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            s_messages[key] = found;
            return found;
        }

        /// <summary>Calls a message on a component; an exception is logged and the frame goes on.</summary>
        internal static void Send(Component c, string message, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), message, arg == null ? null : arg.GetType());
            if (m == null) return;
            // A message that returns an IEnumerator, such as Start written as a coroutine, only
            // produces an iterator that is dropped here, so its body never runs; Unity starts it
            // as a coroutine.
            try { m.Invoke(c, arg == null ? null : new object[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        /// <summary>Logs an exception as an error, without the reflection frames of the message call.</summary>
        internal static void LogException(Exception e)
        {
            List<string> lines = new List<string>();
            foreach (string line in e.ToString().Split('\n'))
                if (!line.Contains(" System.Reflection.") && !line.Contains("InvokeStub_")) lines.Add(line.TrimEnd('\r'));
            Debug.LogError(string.Join("\n", lines));
        }

        // ---------------------------------------------------------------- lifecycle

        internal static void Register(GameObject go)
        {
            go.live = true;
            objects.Add(go);
            foreach (Component c in go.components)
                if (!(c is Transform)) Track(c);
        }

        static void Track(Component c)
        {
            components.Add(c);
            if (c is Camera) cameras.Add((Camera)c);
            if (c is Collider) colliders.Add((Collider)c);
            if (c is Rigidbody) bodies.Add((Rigidbody)c);
        }

        internal static Component AddComponent(GameObject go, Type type, bool messages)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a component type");
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = go;
            go.components.Add(c);
            if (go.live)
            {
                Track(c);
                if (messages && go.activeInHierarchy) Wake(c);
            }
            return c;
        }

        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c.destroyed || !c.m_gameObject.activeInHierarchy || c.enabledCalled) return;
            Behaviour b = c as Behaviour;
            if ((object)b != null && !b.m_enabled) return;
            c.enabledCalled = true;
            Send(c, "OnEnable");
        }

        /// <summary>go just became active in the hierarchy: Awake/OnEnable down the tree.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.live || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.destroyed && !(c is Transform)) Wake(c);
            }
            foreach (Transform child in go.m_transform.children.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (child.m_gameObject.m_active) Activate(child.m_gameObject);
            }
        }

        /// <summary>go just became inactive in the hierarchy: OnDisable down the tree, coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            if (!go.live || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c.enabledCalled)
                {
                    c.enabledCalled = false;
                    Send(c, "OnDisable");
                }
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
            }
            foreach (Transform child in go.m_transform.children.ToArray())
                if (child.m_gameObject.m_active) Deactivate(child.m_gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            GameObject go = b.m_gameObject;
            if ((object)go == null || !go.live || !b.awoken || !go.activeInHierarchy) return;
            if (b.m_enabled && !b.enabledCalled)
            {
                b.enabledCalled = true;
                Send(b, "OnEnable");
            }
            else if (!b.m_enabled && b.enabledCalled)
            {
                b.enabledCalled = false;
                Send(b, "OnDisable");
            }
        }

        // ---------------------------------------------------------------- destroy

        static bool IsAsset(Object o)
        {
            GameObject go = o as GameObject;
            if ((object)go == null && o is Component) go = ((Component)o).m_gameObject;
            return (object)go != null && go.isAsset;
        }

        internal static void DestroyLater(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (IsAsset(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
                return;
            }
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (IsAsset(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
                return;
            }
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if ((object)go != null)
            {
                if (go.live && go.activeInHierarchy) Deactivate(go);
                Transform p = go.m_transform.m_parent;
                if ((object)p != null) p.children.Remove(go.m_transform);
                Kill(go);
            }
            else if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if ((object)comp != null)
            {
                if ((object)comp.m_gameObject == null) { comp.destroyed = true; return; }
                if (comp.enabledCalled)
                {
                    comp.enabledCalled = false;
                    Send(comp, "OnDisable");
                }
                KillComponent(comp);
                comp.m_gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (!(c is Transform)) KillComponent(c);
            go.m_transform.destroyed = true;
            go.destroyed = true;
            go.live = false;
            foreach (Transform child in go.m_transform.children.ToArray()) Kill(child.m_gameObject);
            if ((object)tapped != null && ReferenceEquals(tapped.m_gameObject, go)) tapped = null;
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken && c.m_gameObject.live) Send(c, "OnDestroy");
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                StopCoroutines(mb);
                CancelInvoke(mb, null);
            }
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            GameObject go = owner.m_gameObject;
            if ((object)go == null || !go.live || !go.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        static void Resume(Coroutine co)
        {
            while (true)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.minFrame = frame + 1;
                co.until = 0;
                co.endOfFrame = false;
                co.waitCoroutine = y as Coroutine;
                co.waitOperation = y as AsyncOperation;
                if (y is WaitForSeconds) co.until = time + ((WaitForSeconds)y).seconds;
                else if (y is WaitForEndOfFrame)
                {
                    co.endOfFrame = true;
                    co.minFrame = eofPassed ? frame + 1 : frame;
                }
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.m_gameObject.activeInHierarchy) { Finish(co); continue; }
                if (co.endOfFrame != endOfFrame || frame < co.minFrame || time + 1e-5 < co.until) continue;
                if (co.waitCoroutine != null && !co.waitCoroutine.done) continue;
                if (co.waitOperation != null && !co.waitOperation.isDone) continue;
                Resume(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, owner)) Finish(co);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            InvokeEntry e = new InvokeEntry();
            e.owner = owner;
            e.method = method;
            e.at = time + delay;
            e.minFrame = frame + 1;
            invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (frame < e.minFrame || time + 1e-5 < e.at || !invokes.Remove(e)) continue;
                if (e.owner.destroyed) continue;
                MethodInfo m = FindMethod(e.owner.GetType(), e.method, null);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                try { m.Invoke(e.owner, null); }
                catch (TargetInvocationException ex) { LogException(ex.InnerException); }
            }
        }

        // ---------------------------------------------------------------- lookup and placeholders

        internal static GameObject Find(string name)
        {
            foreach (GameObject go in objects)
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            // For a name in Host.SceneObjects with no live active match, a new blank placeholder
            // is made and registered, so later calls find it; Unity would return null.
            return Host.SceneObjects.Contains(name) ? Placeholder(name, null) : null;
        }

        /// <summary>A blank placeholder object (no game components), in the scene unless its parent is an asset.</summary>
        internal static GameObject Placeholder(string name, Transform parent)
        {
            bool asset = (object)parent != null && parent.m_gameObject.isAsset;
            GameObject go = new GameObject(name, asset, parent is RectTransform);
            go.placeholder = true;
            if ((object)parent != null)
            {
                go.m_transform.m_parent = parent;
                parent.children.Add(go.m_transform);
            }
            if ((object)parent == null || parent.m_gameObject.live) Register(go);
            return go;
        }

        // ---------------------------------------------------------------- scenes

        static void AdvanceSceneLoads()
        {
            foreach (AsyncOperation op in sceneLoads.ToArray())
            {
                // Progress climbs 0.3 per frame to at most 0.9, so a load reaches 0.9 on its third
                // frame and activates then if allowed; unlike Unity, no objects of the new scene
                // are ever created.
                if (op.m_progress < 0.9f) op.m_progress = Math.Min(0.9f, op.m_progress + 0.3f);
                if (op.m_progress >= 0.9f && op.allowSceneActivation) ActivateScene(op);
            }
        }

        /// <summary>The loaded scene replaces the current one: roots not marked DontDestroyOnLoad go.</summary>
        internal static void ActivateScene(AsyncOperation op)
        {
            sceneLoads.Remove(op);
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && (object)go.m_transform.m_parent == null && !go.dontDestroy) DestroyNow(go);
            op.m_progress = 1f;
            op.m_done = true;
        }

        // ---------------------------------------------------------------- triggers

        static void StepTriggers()
        {
            HashSet<long> now = new HashSet<long>();
            foreach (Rigidbody rb in bodies.ToArray())
            {
                GameObject a = rb.m_gameObject;
                if (rb.destroyed || !a.activeInHierarchy) continue;
                foreach (Component ca in a.components.ToArray())
                {
                    Collider c1 = ca as Collider;
                    if ((object)c1 == null || !c1.enabled) continue;
                    foreach (Collider c2 in colliders.ToArray())
                    {
                        GameObject b = c2.m_gameObject;
                        if (c2.destroyed || ReferenceEquals(b, a) || !c2.enabled || !b.activeInHierarchy) continue;
                        if (!(c1.isTrigger || c2.isTrigger) || !Overlap(c1, c2)) continue;
                        long key = c1.id < c2.id ? ((long)c1.id << 32) | (uint)c2.id : ((long)c2.id << 32) | (uint)c1.id;
                        if (!now.Add(key) || overlaps.Contains(key)) continue;
                        // Only OnTriggerEnter is sent, to both objects, on the first frame a pair
                        // overlaps; Unity also sends OnTriggerStay and OnTriggerExit.
                        foreach (Component x in a.components.ToArray()) if (!x.destroyed) Send(x, "OnTriggerEnter", c2);
                        foreach (Component x in b.components.ToArray()) if (!x.destroyed) Send(x, "OnTriggerEnter", c1);
                    }
                }
            }
            overlaps = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 ca, ha, cb, hb;
            a.WorldBox(out ca, out ha);
            b.WorldBox(out cb, out hb);
            // Every collider is compared as the world box WorldBox gives, a plain axis-aligned
            // test; Unity tests each collider's real shape.
            return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y && Math.Abs(ca.z - cb.z) <= ha.z + hb.z;
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if ((object)src == null && original is Component) src = ((Component)original).m_gameObject;
            if ((object)src == null)
            {
                Object copy = original.ShallowClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);

            Transform t = root.m_transform;
            if ((object)parent != null) t.SetParent(parent, false);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if ((object)parent == null)
            {
                t.position = src.m_transform.position;
                t.rotation = src.m_transform.rotation;
            }

            RegisterTree(root);
            if (root.activeInHierarchy) Activate(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            Transform st = src.m_transform;
            GameObject go = new GameObject(src.name, false, st is RectTransform);
            go.m_active = src.m_active;
            go.layer = src.layer;
            go.tag = src.tag;
            go.placeholder = src.placeholder;
            go.fieldBlank = src.fieldBlank;
            Transform t = go.m_transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (st is RectTransform)
            {
                ((RectTransform)t).pivot = ((RectTransform)st).pivot;
                ((RectTransform)t).sizeDelta = ((RectTransform)st).sizeDelta;
            }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component cc = AddComponent(go, c.GetType(), false);
                if (c is Behaviour) ((Behaviour)cc).m_enabled = ((Behaviour)c).m_enabled;
                map[c] = cc;
            }
            foreach (Transform child in st.children)
            {
                GameObject cg = CloneTree(child.m_gameObject, map);
                cg.m_transform.m_parent = t;
                t.children.Add(cg.m_transform);
            }
            return go;
        }

        static void RegisterTree(GameObject go)
        {
            Register(go);
            foreach (Transform child in go.m_transform.children) RegisterTree(child.m_gameObject);
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return o.id; }
        }

        // ---------------------------------------------------------------- serialized fields

        static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// The fields Instantiate copies: on game types public or [SerializeField] ones, on engine
        /// types all of them; not static, readonly or [NonSerialized]; of a type Unity can serialize.
        /// </summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (s_fields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (CanSerialize(f.FieldType, true)) list.Add(f);
                }
            }
            s_fields[type] = list;
            return list;
        }

        internal static bool CanSerialize(Type t, bool allowCollections)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollections && t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollections && CanSerialize(t.GetGenericArguments()[0], false);
            // Any struct passes here; Unity serializes a custom struct only when it is marked
            // [Serializable], apart from its own built-in types.
            if (t.IsValueType) return true;
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
                && t.Namespace != "System" && (t.Namespace == null || !t.Namespace.StartsWith("System."))
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (type.IsArray)
            {
                Array a = (Array)v;
                Type et = type.GetElementType();
                Array b = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), et, map, depth), i);
                return b;
            }
            if (v is IList && type.IsGenericType)
            {
                Type et = type.GetGenericArguments()[0];
                IList b = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v) b.Add(CopyValue(item, et, map, depth));
                return b;
            }
            if (type.IsClass && !(v is string))
            {
                if (depth > 7) return null;
                object b = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, b, map, depth + 1);
                return b;
            }
            return v;
        }
    }
}
