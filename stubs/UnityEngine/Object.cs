// Stand-in for the Unity engine (not rebuilt): objects, game objects, components, transforms and
// behaviours with the engine's life cycle (Awake, OnEnable, Start, Update, FixedUpdate, OnDisable),
// written from the game's callers. The frame loop that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        internal bool pending;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives only the name, unlike Unity, which adds the type in brackets after the name.
        /// </summary>
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Scene.Instantiate(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Scene.Instantiate(original); }
        public static void Destroy(Object obj) { Scene.Destroy(obj); }
        public static void DestroyImmediate(Object obj) { Scene.DestroyNow(obj); }
        /// <summary>
        /// Does nothing here, unlike Unity, which keeps the object alive when another scene is
        /// loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Scene.gameObjects.ToArray())
            {
                if (go.pending || !go.activeInHierarchy) continue;
                if (go is T) found.Add(go as T);
                foreach (Component c in go.components)
                    if (c is T && !c.pending && !c.destroyed) found.Add(c as T);
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        bool _activeSelf = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            inScene = !Scene.loadingAsset;
            if (inScene) Scene.gameObjects.Add(this);
        }

        public bool activeSelf { get { return _activeSelf; } }

        internal void SetActiveQuietly(bool value) { _activeSelf = value; }

        public bool activeInHierarchy
        {
            get { return _activeSelf && inScene && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Scene.Refresh(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour) Scene.behaviours.Add((Behaviour)component);
            if (activeInHierarchy && component is MonoBehaviour) Scene.Wake((MonoBehaviour)component);
            return component;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components)
                if (c is T && !c.destroyed) found.Add((T)(object)c);
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, found);
        }

        /// <summary>
        /// A tag that no object uses gives null, as does any other unknown tag, unlike Unity, which
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Scene.gameObjects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy && !g.pending);
        }

        /// <summary>
        /// If no script has the method, nothing happens, unlike Unity, whose default
        /// RequireReceiver option logs an error. Like Unity, nothing is sent while the object is
        /// inactive.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour) Scene.Call((MonoBehaviour)c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started, live;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour && awoken && gameObject.activeInHierarchy)
                {
                    if (value) Scene.Enable((MonoBehaviour)this);
                    else Scene.Disable((MonoBehaviour)this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Starts the routine even when the object is inactive, unlike Unity, which refuses and
        /// logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            // A name with no parameterless method leaves method null, so Invoke throws a
            // NullReferenceException here, whereas Unity logs that the coroutine couldn't be
            // started.
            MethodInfo method = Scene.Find(GetType(), methodName, 0);
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        public void StopAllCoroutines() { Host.StopCoroutines(this); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world position, rotation and scale, as the engine does.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 position = this.position, scale = lossyScale;
                Quaternion rotation = this.rotation;
                bool was = gameObject.activeInHierarchy;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
                this.position = position;
                this.rotation = rotation;
                Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
                Scene.Refresh(gameObject, was);
            }
        }

        internal void AttachQuietly(Transform parent)
        {
            _parent = parent;
            parent.children.Add(this);
        }

        static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (_parent != null) point = _parent.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(localRotation) * (point - localPosition);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A child by name, or by a path of names separated by '/'.</summary>
        public Transform FindChild(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.name == part);
                if (found == null) return null;
            }
            return found;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type type) { m_Type0 = type; }
        public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
        public RequireComponent(Type type, Type type2, Type type3) { m_Type0 = type; m_Type1 = type2; m_Type2 = type3; }
    }

    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class HideInInspector : Attribute { }

    /// <summary>
    /// The objects of the running scene, the life-cycle calls made on them, and Instantiate and
    /// Destroy.
    /// </summary>
    internal static class Scene
    {
        internal static List<GameObject> gameObjects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static bool loadingAsset;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>The most derived method of that name, private ones too.</summary>
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + parameters;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[key] = found;
        }

        internal static void Call(MonoBehaviour target, string name, object arg = null)
        {
            MethodInfo method = Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0);
            if (method == null || target.destroyed) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.live && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(MonoBehaviour b)
        {
            b.live = true;
            Call(b, "OnEnable");
        }

        internal static void Disable(MonoBehaviour b)
        {
            b.live = false;
            Call(b, "OnDisable");
        }

        /// <summary>Runs Start once, before the first Update or physics message.</summary>
        internal static void EnsureStarted(MonoBehaviour b)
        {
            if (b.started || !b.live) return;
            b.started = true;
            Call(b, "Start");
        }

        /// <summary>Calls what a change of activeInHierarchy calls, below and on go.</summary>
        internal static void Refresh(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now == was) return;
            if (now) Activate(go);
            else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && go.activeInHierarchy) Wake((MonoBehaviour)c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null) continue;
                if (b.live) Disable(b);
                Host.StopCoroutines(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            MarkPending(obj);
            toDestroy.Add(obj);
        }

        static void MarkPending(Object obj)
        {
            obj.pending = true;
            var go = obj as GameObject;
            if (go == null) return;
            foreach (Component c in go.components) c.pending = true;
            foreach (Transform child in go.transform.children) MarkPending(child.gameObject);
        }

        /// <summary>
        /// No script ever gets OnDestroy here, whether its object or the script alone is destroyed;
        /// enabled scripts get only OnDisable. Unity also sends OnDestroy to each script whose
        /// Awake ran.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                Forget(go);
                return;
            }
            var component = obj as Component;
            if (component == null) { obj.destroyed = true; return; }
            // Destroying a Transform on its own is silently ignored, whereas Unity refuses it with
            // a logged error.
            if (component is Transform) return;
            var b = component as MonoBehaviour;
            if (b != null)
            {
                if (b.live) Disable(b);
                Host.StopCoroutines(b);
            }
            component.gameObject.components.Remove(component);
            component.destroyed = true;
        }

        static void Forget(GameObject go)
        {
            go.destroyed = true;
            gameObjects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) Forget(child.gameObject);
        }

        internal static void DestroyPending()
        {
            Object[] list = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (Object obj in list) DestroyNow(obj);
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>
        /// Clones the hierarchy: the public fields of scripts and the state of built-in components
        /// are copied, and references inside the hierarchy point at the clones.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = source.transform.position;
            clone.transform.localRotation = source.transform.rotation;
            clone.transform.localScale = source.transform.lossyScale;
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            if (clone.activeInHierarchy) Activate(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            clone.SetActiveQuietly(source.activeSelf);
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                if (copy is Behaviour)
                {
                    ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
                    behaviours.Add((Behaviour)copy);
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                if (child.gameObject.destroyed) continue;
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.AttachQuietly(clone.transform);
            }
            return clone;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour && from.GetType().Namespace == null;
            Type stop = script ? typeof(MonoBehaviour) : typeof(Component);
            for (Type t = from.GetType(); t != stop && t != typeof(Behaviour); t = t.BaseType)
            {
                // For game scripts only public fields are copied, of any type, while built-in
                // components get their private fields too. Unity's Instantiate copies what its
                // serializer keeps instead: private fields marked SerializeField, but no
                // dictionaries or types it can't serialize, which keep their initial values in the
                // clone.
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (script ? 0 : BindingFlags.NonPublic);
                foreach (FieldInfo field in t.GetFields(flags))
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            var obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry entry in dictionary) copy[entry.Key] = entry.Value;
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }
}
