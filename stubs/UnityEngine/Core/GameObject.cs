// Stand-in for Unity's UnityEngine.GameObject (not the real engine): components, activity, tags, layers,
// messages, and the lifecycle calls (Awake, OnEnable, OnDisable, OnDestroy) that activity changes cause.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        [NoCopy] internal readonly List<Component> ComponentList = new List<Component>();
        [NoCopy] internal bool isAsset;
        [NoCopy] internal bool keptOnLoad;
        private bool activeSelfValue = true;
        private string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            Attach(new Transform());
            Engine.Register(this);
        }

        public Transform transform => (Transform)ComponentList[0];

        public GameObject gameObject => this;

        public string tag
        {
            get => tagValue;
            // Any string is stored as the tag here, with no check; Unity throws when the tag is
            // not defined in the project's tag list.
            set => tagValue = value;
        }

        /// <summary>
        /// Any int is stored here, with no range check; Unity accepts only layers 0 to 31 and
        /// reports an error for other values.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// An undefined tag simply compares unequal in this stub, whereas Unity reports an error
        /// for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) => tagValue == t;

        public bool activeSelf => activeSelfValue;

        /// <summary>Active with all its parents. A prefab asset counts by its own flags, as in Unity.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        /// <summary>In the scene (not a prefab asset) and active: its scripts run.</summary>
        internal bool IsLive => activeInHierarchy && !InAsset;

        internal bool InAsset => transform.root.gameObject.isAsset;

        public SceneManagement.Scene scene => keptOnLoad ? new SceneManagement.Scene("DontDestroyOnLoad") : SceneManagement.SceneManager.GetActiveScene();

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            RefreshLifecycle();
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            ComponentList.Add(c);
        }

        /// <summary>Runs the lifecycle calls that the current activity asks for, over this object and its children.</summary>
        internal void RefreshLifecycle()
        {
            if (Engine.Deferring)
            {
                Engine.Defer(this);
                return;
            }
            foreach (GameObject go in Subtree().ToList())
                foreach (Component c in go.ComponentList.ToList())
                    c.UpdateLifecycle();
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform.Children.ToList())
                foreach (GameObject go in child.gameObject.Subtree())
                    yield return go;
        }

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                return transform.ReplaceWith((Transform)Activator.CreateInstance(type, true));
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && GetComponent(needed) == null)
                        AddComponent(needed);

            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (Engine.Deferring) Engine.Defer(this);
            else c.UpdateLifecycle();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) =>
            ComponentList.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public Component GetComponent(string typeName) =>
            ComponentList.FirstOrDefault(c => !c.destroyed && c.GetType().Name == typeName);

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => ComponentList.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public Component[] GetComponents(Type type) =>
            ComponentList.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        public Component GetComponentInChildren(Type type, bool includeInactive) =>
            InChildren(includeInactive).FirstOrDefault(c => type.IsInstanceOfType(c));

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            InChildren(includeInactive).OfType<T>().ToArray();

        private IEnumerable<Component> InChildren(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in ComponentList.ToList())
                if (!c.destroyed) yield return c;
            foreach (Transform child in transform.Children.ToList())
                foreach (Component c in child.gameObject.InChildren(includeInactive))
                    yield return c;
        }

        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (IsLive)
            {
                foreach (Component c in ComponentList.ToList())
                {
                    if (c.destroyed || !(c is MonoBehaviour)) continue;
                    MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value);
                    if (m == null) continue;
                    received = true;
                    Engine.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored: each object is sent DontRequireReceiver, so nothing
            // is logged when no object in the tree receives the message, unlike Unity, where
            // RequireReceiver reports a missing receiver.
            foreach (GameObject go in Subtree().ToList())
                go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        #endregion

        #region Find

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    if (go.transform.parent == null && go.transform.Find(name.Substring(name.IndexOf('/') + 1)) is Transform t
                        && go.name == name.Substring(0, name.IndexOf('/')))
                        return t.gameObject;
                }
                else if (go.name == name) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.SceneObjects().Where(go => go.activeInHierarchy && go.tagValue == tag).ToArray();

        #endregion

        #region Copy and destroy

        /// <summary>Makes the objects and components of a copy of the tree, mapping each original to its copy.</summary>
        internal static GameObject CloneStructure(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, false)
            {
                activeSelfValue = source.activeSelfValue,
                tagValue = source.tagValue,
                layer = source.layer
            };
            copy.ComponentList.Clear();
            map[source] = copy;
            foreach (Component c in source.ComponentList)
            {
                if (c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.Children)
                CloneStructure(child.gameObject, map);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            List<GameObject> tree = Subtree().ToList();
            foreach (GameObject go in tree)
                foreach (Component c in go.ComponentList.ToList())
                    c.Disable();
            foreach (GameObject go in tree)
                foreach (Component c in go.ComponentList.ToList())
                    c.Destroyed();
            foreach (GameObject go in tree)
                go.destroyed = true;
            transform.parent?.Children.Remove(transform);
            Engine.Unregister(tree);
        }

        #endregion
    }
}
