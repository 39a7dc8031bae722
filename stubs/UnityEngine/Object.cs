// Stand-in for the Unity engine (not a port of it): a plain scene of GameObjects, components and
// transforms, enough for the game's scripts to run on a host that steps frames with Engine.Step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Copies the object with every child and component (public fields copied), active in the
        /// scene, and wakes its behaviours.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = Copy(original, null);
            copy.name = original.name + "(Clone)";
            Engine.Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            Transform from = original.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = from.localPosition;
            copy.transform.localRotation = from.localRotation;
            copy.transform.localScale = from.localScale;
            foreach (Component component in original.components.Skip(1))
            {
                Component added = copy.Add((Component)Activator.CreateInstance(component.GetType()));
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Public field values are copied as they stand, so a reference into the
                    // original hierarchy still points at the original; Unity remaps such
                    // references to the copy and also copies private serialized fields, which keep
                    // their defaults here.
                    field.SetValue(added, field.GetValue(component));
                }
            }
            foreach (Transform child in from.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Takes the object and its children out of the scene; afterwards they count as null.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            // Destruction happens at once here and sends no OnDestroy; Unity's Destroy takes
            // effect later in the frame and calls OnDestroy.
            foreach (Component component in obj.GetComponentsInChildren<Component>())
            {
                component.destroyed = component.gameObject.destroyed = true;
                GameObject.all.Remove(component.gameObject);
            }
            obj.transform.parent?.children.Remove(obj.transform);
            Engine.Prune();
        }

        public static bool operator ==(Object a, Object b)
        {
            return a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Add(new Transform());
            all.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// False once destroyed, and for a prefab added to Resources and everything under it.
        /// </summary>
        internal bool inScene => !destroyed && (transform.parent is null ? !asset : transform.parent.gameObject.inScene);

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = (T)Add(new T());
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>()
        {
            // Inactive children are included here; Unity's GetComponentsInChildren<T>() skips
            // inactive objects unless asked to include them.
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                Engine.Wake(this);
            }
            else
            {
                Engine.Prune();
            }
        }

        /// <summary>
        /// The name is matched whole; Unity treats slashes in it as a path.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.inScene && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount => children.Count;

        public Vector3 position
        {
            // Parent scale is left out here, unlike Unity, whose world position scales
            // localPosition by each parent's scale.
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only direct children match, by whole name; Unity's Transform.Find also takes a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(child => child.name == name);

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }
    }
}
