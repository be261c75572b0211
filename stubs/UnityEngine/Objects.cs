// Stand-in for the engine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour), written for this project's scripts; no engine code. See Device.cs for the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o && this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>
        /// The cast throws for anything but a GameObject, whereas Unity also clones a component's
        /// whole object and returns the copied component.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return Clone((GameObject)original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone((GameObject)original, position, rotation);
        }

        /// <summary>
        /// Destruction happens at once here; Unity only marks the object and destroys it after the
        /// current Update loop, so there it stays usable until then.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !c.destroyed)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                c.gameObject.device?.Forget(c);
            }
        }

        // Clones the whole hierarchy; public and [SerializeField] fields are copied, references into the
        // cloned hierarchy are pointed at the clone's counterparts.
        static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(original, map, pairs);
            clone.name = original.name + "(Clone)";
            clone.transform.localPos = position ?? original.transform.position;
            clone.transform.localRot = rotation ?? original.transform.rotation;
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            clone.device?.Wake(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPos = original.transform.localPos;
            copy.transform.localRot = original.transform.localRot;
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                var twin = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(twin);
                map[c] = twin;
                pairs.Add(new KeyValuePair<Component, Component>(c, twin));
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, pairs);
                childCopy.transform.parentT = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(to, MapValue(f.GetValue(from), map));
        }

        /// <summary>
        /// Values other than engine objects, arrays and generic lists are assigned as they are, so
        /// a nested serializable class instance is shared by original and clone, unlike Unity,
        /// which gives the clone its own copy.
        /// </summary>
        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object twin) ? twin : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal Device device;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        readonly Transform ownTransform;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            device = Device.Current;
            device?.objects.Add(this);
            ownTransform = new Transform();
            Attach(ownTransform);
        }

        public Transform transform { get { return ownTransform; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (ownTransform.parentT is null || ownTransform.parentT.gameObject.activeInHierarchy); }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            device?.components.Add(c);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components) if (c is T found) return found;
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            if (device != null && !device.building && activeInHierarchy) device.Enable(c);
            return c;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (device == null || device.building || was == activeInHierarchy) return;
            if (value) device.Wake(this);
            else foreach (Component c in Tree()) device.Disable(c);
        }

        // Components of this object and its children, in creation order.
        internal List<Component> Tree()
        {
            var all = new List<Component>(components);
            foreach (Transform child in ownTransform.children) all.AddRange(child.gameObject.Tree());
            return all;
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (Transform child in ownTransform.children.ToArray()) child.gameObject.DestroyTree();
            destroyed = true;
            ownTransform.parentT?.children.Remove(ownTransform);
            if (device == null) return;
            device.objects.Remove(this);
            foreach (Component c in components) { c.destroyed = true; device.Forget(c); }
        }

        /// <summary>
        /// Only whole names match in this stub; Unity also accepts a hierarchy path with slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Device.Current.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, whereas Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Device.Current.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal bool awoken, enabledSent, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public GUITexture guiTexture { get { return gameObject.guiTexture; } }
        public GUIText guiText { get { return gameObject.guiText; } }
        public NetworkView networkView { get { return gameObject.networkView; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        /// <summary>
        /// Components on inactive children are found too, unlike Unity's default, which skips
        /// inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            foreach (Component c in gameObject.Tree()) if (c is T found) return found;
            return null;
        }
    }

    public class Transform : Component
    {
        internal Vector3 localPos = Vector3.zero;
        internal Quaternion localRot = Quaternion.identity;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

        public Vector3 position
        {
            get { return parentT is null ? localPos : parentT.position + parentT.rotation * localPos; }
            set { localPos = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
        }

        public Quaternion rotation
        {
            get { return parentT is null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 point)
        {
            Vector3 direction = point - position;
            if (direction.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(direction);
        }

        public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Device d = gameObject.device;
                if (d == null || d.building || !gameObject.activeInHierarchy || !awoken) return;
                if (value) d.Enable(this); else d.Disable(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return gameObject.device.Run(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        // The value is handed on only when the method takes a parameter.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Device.Method(GetType(), methodName);
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return gameObject.device.Run(this, (IEnumerator)m.Invoke(this, args), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in gameObject.device.coroutines)
                if (c.owner == this && c.methodName == methodName) c.done = true;
        }

        public void Invoke(string methodName, float time) { gameObject.device.Later(this, methodName, time); }

        public static void print(object message) { Debug.Log(message); }
    }
}
