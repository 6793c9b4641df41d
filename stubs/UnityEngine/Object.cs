/*
 * Stand-in of the Unity engine, written for this project from what its scripts call (not Unity's
 * code): Object, GameObject, Component, Behaviour, MonoBehaviour and Transform, with Unity's life
 * cycle. Awake, OnEnable, OnDisable, Start and Update are found by name, private ones too, and
 * PlayerLoop calls them. A destroyed object compares equal to null, as in Unity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_type;

        public RequireComponent(Type type)
        {
            m_type = type;
        }
    }

    public class Object
    {
        public string name;
        public HideFlags hideFlags;
        internal bool m_destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_destroyed;
            bool bNull = b is null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.m_destroyed;
        }

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        // Takes effect at the end of the frame in which t scaled seconds have passed.
        public static void Destroy(Object obj, float t)
        {
            PlayerLoop.m_destroys.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Sends OnDisable but no OnDestroy, unlike Unity, which sends OnDestroy to the scripts it
        /// destroys.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    go.Propagate(false);
                go.transform.m_parent?.m_children.Remove(go.transform);
                go.MarkDestroyed();
            }
            else if (obj is Component c)
            {
                if (c.m_awoken && c.gameObject.activeInHierarchy && PlayerLoop.Enabled(c))
                    c.Send("OnDisable");
                c.gameObject.m_components.Remove(c);
            }
            obj.m_destroyed = true;
        }

        // Clones the whole object of a GameObject or Component, children included, and returns the
        // copy's matching part. References to the original's own parts point at the copy's.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = source.Clone(null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            if (!PlayerLoop.m_loading && copy.activeInHierarchy)
                copy.Propagate(true);
            return (T)map[original];
        }

        // Copies what Unity would serialize: public fields and those marked SerializeField.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                        f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        /// <summary>
        /// Only Object references and Object arrays are remapped, so a list or other class value is
        /// shared by reference between original and copy. Unity instead serializes such a value
        /// into a separate copy and leaves out fields it can't serialize.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy))
                return copy;
            if (value is Object[] array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(Remap(array[i], map), i);
                return result;
            }
            return value;
        }

        // Components on active objects of the scene, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in PlayerLoop.m_objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T g)
                    found.Add(g);
                foreach (Component c in go.m_components)
                {
                    if (c is T t)
                        found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool m_activeSelf = true;
        internal bool m_prefab;
        internal List<Component> m_components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name) : this(name, false)
        {
        }

        GameObject(string name, bool prefab)
        {
            this.name = name;
            m_prefab = prefab;
            transform = (Transform)AddNew(typeof(Transform));
            if (!prefab)
                PlayerLoop.m_objects.Add(this);
        }

        // A template for Instantiate: never updated nor found.
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        /// <summary>
        /// Matches the plain name only, unlike Unity, whose Find also takes a slash-separated path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.m_objects)
            {
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy => m_activeSelf && !m_prefab && !m_destroyed && (transform.m_parent is null || transform.m_parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy && !PlayerLoop.m_loading)
                Propagate(value);
        }

        // Sends Awake and OnEnable, or OnDisable, down the hierarchy.
        internal void Propagate(bool on)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (on)
                    c.Wake();
                else if (c.m_awoken && PlayerLoop.Enabled(c))
                    c.Send("OnDisable");
            }
            foreach (Transform child in transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf)
                    child.gameObject.Propagate(on);
            }
        }

        internal void MarkDestroyed()
        {
            foreach (Transform child in transform.m_children)
                child.gameObject.MarkDestroyed();
            foreach (Component c in m_components)
                c.m_destroyed = true;
            m_destroyed = true;
            PlayerLoop.m_objects.Remove(this);
        }

        internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name);
            copy.m_activeSelf = m_activeSelf;
            copy.tag = tag;
            copy.transform.SetParent(parent, false);
            map[this] = copy;
            foreach (Component c in m_components)
                map[c] = c is Transform ? copy.transform : copy.AddNew(c.GetType());
            foreach (Transform child in transform.m_children)
                child.gameObject.Clone(copy.transform, map);
            return copy;
        }

        Component AddNew(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_type) == null)
                    AddComponent(r.m_type);
            }
            Component c = AddNew(type);
            if (activeInHierarchy && !PlayerLoop.m_loading)
                c.Wake();
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        // As in Unity, T is not constrained; asking for what is no Component nor interface throws.
        public T GetComponent<T>()
        {
            if (!typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsInterface)
                throw new ArgumentException("GetComponent asks for a Component or an interface, and " + typeof(T).Name + " is neither.");
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t)
                    found.Add(t);
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_started;

        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject.transform;

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        internal void Wake()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                Send("Awake");
            }
            if (PlayerLoop.Enabled(this))
                Send("OnEnable");
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

        // Calls the script's own method of that name; an exception is written out and the frame goes on.
        internal void Send(string message)
        {
            if (!s_messages.TryGetValue((GetType(), message), out MethodInfo method))
            {
                for (Type t = GetType(); method == null && t != typeof(Component); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_messages[(GetType(), message)] = method;
            }
            if (method != null)
                PlayerLoop.Call(() => method.Invoke(this, null));
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                if (m_awoken && gameObject.activeInHierarchy)
                    Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
    }

    public class MonoBehaviour : Behaviour
    {
        // Calls the method of that name once the scaled seconds have passed.
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.m_invokes.Add((this, methodName, Time.time + time));
        }

        // Drops this script's pending calls of that name.
        public void CancelInvoke(string methodName)
        {
            PlayerLoop.m_invokes.RemoveAll(invoke => invoke.target == this && invoke.method == methodName);
        }

        // Runs to the first yield now, then on each frame: after null, or once an AsyncOperation is done.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even when the object is inactive, unlike Unity, which logs an error and
            // doesn't start the coroutine there.
            Coroutine c = new Coroutine { m_owner = this, m_routine = routine };
            PlayerLoop.m_coroutines.Add(c);
            PlayerLoop.Step(c);
            return c;
        }
    }

    public class Transform : Component
    {
        [SerializeField]
        Vector3 m_localPosition;
        [SerializeField]
        Quaternion m_localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        public Transform parent => m_parent;

        public int childCount => m_children.Count;

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        /// <summary>
        /// With worldPositionStays, only position and rotation are kept, not world scale as in
        /// Unity. No OnEnable or OnDisable is sent when the new parent changes activeInHierarchy,
        /// unlike Unity.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = parent;
            parent?.m_children.Add(this);
            if (parent is object && parent.gameObject.m_prefab)
            {
                gameObject.m_prefab = true;
                PlayerLoop.m_objects.Remove(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector3 position
        {
            get { return m_parent is null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 up => rotation * Vector3.up;

        public Vector3 right => rotation * Vector3.right;

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(localScale, point);
            return m_parent is null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (m_parent is object)
                point = m_parent.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(m_localRotation) * (point - m_localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }
    }
}
