// Stand-in for the Unity engine's object model (UnityEngine): objects, components, behaviours and
// transforms, with Instantiate, Destroy and FindObjectsOfType as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        /// <summary>Copies the whole hierarchy with its components' values; references inside it point at the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        public static Object Instantiate(Object original) => Cloner.Clone(original);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null)) Engine.QueueDestroy(obj);
        }

        /// <summary>The object's root and all below it outlive scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            Engine.KeepOverLoads(target is Component c ? c.gameObject : (GameObject)target);
        }

        /// <summary>Active objects, or components on active objects, in an array of the asked type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            Array array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] private bool active = true;

        /// <summary>A RectTransform among the types takes the place of the Transform, as in Unity.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            Engine.Register(this);
            foreach (Type type in components)
                if (type != typeof(RectTransform)) AddComponent(type);
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            transform.gameObject = this;
            components.Add(transform);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t) return t;
            return default(T);
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public GameObject gameObject { get => gameObjectRef; internal set => gameObjectRef = value; }
        public Transform transform => gameObjectRef.transform;

        public override string name { get => gameObjectRef.name; set => gameObjectRef.name = value; }

        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    /// <summary>Scripts' base; the engine stand-in sends Start, Update, OnGUI, the 2D contact messages and OnApplicationPause.</summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;
    }

    /// <summary>
    /// Position and angles add up along the parents; scale and rotation of a parent do not carry
    /// to its children (a plain stand-in: no matrices).
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentRef;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Vector3 position
        {
            get => parentRef is null ? localPosition : parentRef.position + localPosition;
            set => localPosition = parentRef is null ? value : value - parentRef.position;
        }

        public Vector3 eulerAngles
        {
            get => parentRef is null ? localEulerAngles : parentRef.eulerAngles + localEulerAngles;
            set => localEulerAngles = parentRef is null ? value : value - parentRef.eulerAngles;
        }

        public Quaternion localRotation
        {
            get => new Quaternion { eulerAngles = localEulerAngles };
            set => localEulerAngles = value.eulerAngles;
        }

        public Transform parent
        {
            get => parentRef;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, angles = eulerAngles;
            parentRef?.children.Remove(this);
            parentRef = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = angles;
            }
        }

        public void Translate(Vector3 translation) { position = position + translation; }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    /// <summary>
    /// Instantiate's copy. Engine components copy every field; scripts copy their public fields, as
    /// Unity's serializer does; fields marked NonSerialized are left to the copy's own set-up.
    /// </summary>
    internal static class Cloner
    {
        public static Object Clone(Object original)
        {
            GameObject root = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(root, map);
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            copy.transform.localPosition = root.transform.position;
            copy.transform.localEulerAngles = root.transform.eulerAngles;
            foreach (var pair in map)
                if (pair.Value is GameObject go) Engine.Register(go);
            return map[original];
        }

        private static GameObject CopyObjects(GameObject from, Dictionary<Object, Object> map)
        {
            var t = (Transform)Activator.CreateInstance(from.transform.GetType(), true);
            var go = new GameObject(from.name + (map.Count == 0 ? "(Clone)" : ""), t);
            go.SetActive(from.activeSelf);
            map[from] = go;
            map[from.transform] = t;
            foreach (Component c in from.components.Skip(1))
            {
                if (c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = go;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in from.transform.children)
            {
                if (child.gameObject.destroyed) continue;
                GameObject childCopy = CopyObjects(child.gameObject, map);
                childCopy.transform.parentRef = t;
                t.children.Add(childCopy.transform);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                bool engineType = type.Assembly == engine && type.Namespace != null;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || (!engineType && !f.IsPublic)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    Array copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
                case UnityEventBase unityEvent:
                    return unityEvent.CopyFor(target => target is Object t && map.TryGetValue(t, out Object m) ? m : target);
                default:
                    return value;
            }
        }
    }
}
