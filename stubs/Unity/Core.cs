// A stand-in for the Unity engine, written for this project: not Unity's code.
// Objects, components, the hierarchy, MonoBehaviour and its coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public enum FindObjectsSortMode { None }

    public class Object
    {
        public string name;
        /// <summary>
        /// Nothing here makes a destroyed object compare equal to null, unlike Unity's overloaded
        /// == on Object.
        /// </summary>
        internal bool destroyed;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Engine.Clone(original, null);
            Transform root = Engine.Root(copy).transform;
            root.position = position;
            root.rotation = rotation;
            Engine.Wake(root.gameObject);
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            T copy = Engine.Clone(original, parent);
            Engine.Wake(Engine.Root(copy));
            return copy;
        }

        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
        public static T FindFirstObjectByType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();
        public static T FindAnyObjectByType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();
        public static T[] FindObjectsByType<T>(FindObjectsSortMode mode) where T : Object => Engine.Find<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal bool activeSelf = true, asset;
        internal readonly List<Component> components = new();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy);

        // A RectTransform added here takes the place of the Transform, as in Unity; add it before parenting.
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            if (c is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Deactivating stops the tree's coroutines but sends no OnDisable, which Unity does send.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) Engine.Wake(this);
            else Engine.routines.RemoveAll(r => transform.Tree().Contains(r.owner.transform));
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public bool CompareTag(string t) => tag == t;
        public static GameObject Find(string name) => Engine.Find<Transform>().FirstOrDefault(t => t.gameObject.name == name)?.gameObject;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Inactive children are included here; Unity's GetComponentsInChildren skips them by
        /// default.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => transform.Tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        public bool CompareTag(string t) => gameObject.CompareTag(t);

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        internal Component Copy()
        {
            Component c = (Component)MemberwiseClone();
            c.Cloned();
            return c;
        }

        // Resets what a clone must not share with its original.
        internal virtual void Cloned() { }
        // What the screen shows of this component, for the text view; null for nothing.
        internal virtual string Show() => null;
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        internal List<Transform> children = new();
        public Transform parent { get; private set; }

        public Vector3 position
        {
            // Parent rotation and scale are ignored, so the world position is only the sum of
            // local positions, unlike Unity.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Only a setter exists here; in Unity, up can also be read.
        /// </summary>
        public Vector3 up { set => rotation = Quaternion.Euler(0, 0, MathF.Atan2(-value.x, value.y) * 180 / MathF.PI); }
        public int childCount => children.Count;

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        internal IEnumerable<Transform> Tree() => children.SelectMany(c => c.Tree()).Prepend(this);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal override void Cloned()
        {
            children = new();
            parent = null;
        }

        internal override string Show() => string.Join(", ", new[] { localScale.x != 1 || localScale.y != 1 ? $"scale {(Vector2)localScale}" : "",
            rotation.eulerAngles.z != 0 ? $"rotation {rotation.eulerAngles.z:0}" : "" }.Where(s => s != ""));
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect { width = sizeDelta.x };
        internal override string Show() => sizeDelta.x == 0 ? null : $"width {sizeDelta.x:0.#}";
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.routines.Remove(routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal Func<bool> ready;
        internal int frame;
    }

    public class YieldInstruction
    {
        internal Func<bool> ready;
    }

    public class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
            // The end time is fixed when the object is built, so a reused WaitForSeconds is ready
            // at once; in Unity the wait counts from each yield.
            double end = Engine.time + seconds - 1e-6;
            ready = () => Engine.time >= end;
        }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float seconds)
        {
            double end = Engine.realTime + seconds - 1e-6;
            ready = () => Engine.realTime >= end;
        }
    }

    public class WaitUntil : YieldInstruction
    {
        public WaitUntil(Func<bool> predicate) => ready = predicate;
    }

    /// <summary>
    /// Its ready is null, so the coroutine resumes in the next frame rather than at the end of this
    /// one as in Unity.
    /// </summary>
    public class WaitForEndOfFrame : YieldInstruction { }
}
