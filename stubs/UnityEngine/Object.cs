// Stand-in for the Unity engine: objects, components and the messages the engine sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool dontDestroyOnLoad;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public static implicit operator bool(Object o) { return o != null; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Clone(original);
            Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj != null && !EngineLoop.pendingDestroy.Contains(obj)) EngineLoop.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in GameObject.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) return t;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.template = false;
            // A copy of a template is always active here, while in Unity a copy of an inactive
            // prefab stays inactive.
            if (source.isTemplate) copy.activeSelf = true;
            foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
            copy.Refresh();
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, while Unity's Instantiate gives the new root the
            // original's name followed by (Clone).
            var go = new GameObject(source.name, source.transform is RectTransform);
            go.tag = source.tag;
            go.activeSelf = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyLocal(source.transform);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children.ToList()) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject || from is Transform) return;
            // Every instance field is copied, private and non-serialized ones included, while
            // Unity's Instantiate copies only the fields it serializes; in both, references into
            // the copied hierarchy are remapped to the copies.
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabledValue;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Events.UnityEvent e) return e.CopyWith(x => (Object)Remap(x, map));
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool template;
        public bool activeSelf { get; internal set; } = true;
        /// <summary>
        /// Any string works as a tag here, while Unity throws when a tag not defined in its tag
        /// manager is assigned.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            all.Add(this);
        }

        /// <summary>A template kept outside the scene: no messages, and no Find finds it.</summary>
        public static GameObject CreatePrefab(string name, bool rect = true)
        {
            return new GameObject(name, rect) { template = true };
        }

        internal bool isTemplate { get { return transform.root.gameObject.template; } }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return all.Where(g => !g.destroyed && !g.isTemplate).ToList();
        }

        internal static void Forget(GameObject go) { all.Remove(go); }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Refresh();
        }

        /// <summary>Sends Awake, OnEnable and OnDisable down the hierarchy as its activity changed.</summary>
        internal void Refresh()
        {
            if (EngineLoop.loading || isTemplate || destroyed) return;
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour mb) mb.UpdateState();
            foreach (Transform child in transform.children.ToList()) child.gameObject.Refresh();
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && !EngineLoop.loading && !isTemplate) mb.UpdateState();
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no object carries gives null here; Unity also gives null then, but it
            // throws for a tag that is not defined.
            return SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        internal static List<GameObject> All() { return all; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && !EngineLoop.loading && !gameObject.isTemplate) mb.UpdateState();
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        internal void UpdateState()
        {
            if (destroyed) return;
            bool active = gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                SendMessage("Awake");
            }
            if (active && enabledValue && !onEnabled && !destroyed)
            {
                onEnabled = true;
                SendMessage("OnEnable");
            }
            else if ((!active || !enabledValue) && onEnabled)
            {
                onEnabled = false;
                SendMessage("OnDisable");
                if (!active) StopAllCoroutines();
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>
        /// Only this component's method is called, and a missing method is skipped silently, while
        /// Unity's SendMessage calls the method on every MonoBehaviour of the game object and by
        /// default logs an error when none has it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            MethodInfo m = Method(GetType(), methodName);
            if (m == null) return;
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Method(GetType(), methodName).Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.coroutines)
                if (c.owner == this) c.done = true;
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentValue; } set { SetParent(value); } }
        public Transform root { get { return parentValue == null ? this : parentValue.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                rotation = rot;
                position = pos;
            }
            gameObject.Refresh();
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        internal void CopyLocal(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
            if (this is RectTransform r && other is RectTransform o)
            {
                r.sizeDelta = o.sizeDelta;
                r.pivot = o.pivot;
                r.offsetMin = o.offsetMin;
                r.offsetMax = o.offsetMax;
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentValue == null ? Vector3.one : parentValue.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 TransformPoint(Vector3 local)
        {
            Vector3 scaled = new Vector3(local.x * localScale.x, local.y * localScale.y, local.z * localScale.z);
            Vector3 inParent = localRotation * scaled + localPosition;
            return parentValue == null ? inParent : parentValue.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 inParent = parentValue == null ? world : parentValue.InverseTransformPoint(world);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }

        public new T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(result, includeInactive);
            return result.ToArray();
        }

        void Collect<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return;
            result.AddRange(gameObject.components.OfType<T>());
            foreach (Transform child in children) child.Collect(result, includeInactive);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// These are plain fields here, not tied to sizeDelta or the position as Unity's offsets
        /// are.
        /// </summary>
        public Vector2 offsetMin, offsetMax;

        public Vector2 anchoredPosition
        {
            // Here the anchored position is just the local position, whereas Unity measures it
            // from the anchors' reference point to the pivot.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The size is sizeDelta alone here; in Unity it is sizeDelta plus the span between the
        /// anchors, so the two agree only when the anchors meet.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        /// <summary>The rectangle on the screen, through the main camera.</summary>
        internal Rect ScreenRect()
        {
            Rect r = rect;
            Vector3 a = Camera.main.WorldToScreenPoint(TransformPoint(r.min));
            Vector3 b = Camera.main.WorldToScreenPoint(TransformPoint(r.max));
            return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
        }
    }
}
