// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform): objects live in memory and Host runs their life cycle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // Like Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject template = original is Component c ? c.gameObject : original as GameObject;
            GameObject copy = Host.Build(template.builder, parent);
            if (original is GameObject) return copy as T;
            return copy.GetComponent(original.GetType()) as T;
        }

        public static void Destroy(Object o)
        {
            if (!ReferenceEquals(o, null)) Host.destroyQueue.Add(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            // Unity keeps only root objects this way and warns about a child, while this stub
            // marks the root of the child's tree instead.
            go.transform.Root.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Func<GameObject> builder;
        internal bool prefab, kept, activeSelfField = true;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where a new GameObject in Unity gets a plain
            // Transform.
            transform = new RectTransform();
            Attach(transform);
            Host.Created(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            // The name is copied once, so renaming the object later leaves its components' names
            // behind, unlike Unity, where a component's name is its object's.
            c.name = name;
            components.Add(c);
        }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get { return activeSelfField && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            // Deactivating calls no OnDisable here, unlike Unity.
            if (value) Host.Activated(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            Host.Added(c);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }

        public static GameObject Find(string name)
        {
            return Host.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;
        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                // Turning it off calls no OnDisable, unlike Unity.
                if (value && gameObject != null && gameObject.activeInHierarchy) Host.Call(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the routine to its first yield now, then a step at the start of each later frame.</summary>
        public void StartCoroutine(System.Collections.IEnumerator routine)
        {
            if (routine.MoveNext()) Host.routines.Add((this, routine));
        }
    }

    public class Transform : Component
    {
        private Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one, eulerAngles;

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p)
        {
            // The local position is kept, so the world position moves, while Unity's SetParent
            // keeps the world position by default.
            if (parentField != null) parentField.children.Remove(this);
            parentField = p;
            if (p != null) p.children.Add(this);
        }

        internal Transform Root { get { return parentField == null ? this : parentField.Root; } }

        public Vector3 position
        {
            // Only parent offsets add up: unlike Unity, parents' rotation and scale are ignored.
            get { return parentField == null ? localPosition : parentField.position + localPosition; }
            set { localPosition = parentField == null ? value : value - parentField.position; }
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return gameObject;
            foreach (Transform c in children.ToList())
                foreach (GameObject g in c.Tree()) yield return g;
        }

        public new T GetComponentInChildren<T>()
        {
            return Tree().Where(g => g == gameObject || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
        }

        public new T[] GetComponentsInChildren<T>()
        {
            return Tree().Where(g => g == gameObject || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public class ScriptableObject : Object { }
}

namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SpaceAttribute : System.Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class RangeAttribute : System.Attribute { public RangeAttribute(float min, float max) { } }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class TooltipAttribute : System.Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>A screen point in the rectangle's local space (overlay canvases: no camera).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = (Vector2)(new Vector3(screenPoint.x, screenPoint.y) - rect.position);
            return true;
        }
    }
}
