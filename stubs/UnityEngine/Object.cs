// Stand-in for the Unity engine: objects, components, behaviours and transforms of the scene.
// Every turn in this 2D game is about z, and so is every turn here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>False for null and for a destroyed object.</summary>
        public static implicit operator bool(Object o) => o is object && !o.destroyed;

        /// <summary>Deferred to the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj)
                Engine.destroyQueue.Add(obj);
        }

        internal virtual void DestroyNow() => destroyed = true;

        /// <summary>The copy keeps the original's local pose under the parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = Copy(original, parent);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Instantiate(original, position, rotation, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = Instantiate(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.Attach(parent);
            copy.transform.CopyLocal(original.transform);
            foreach (var c in original.components.Where(c => !(c is Transform)))
                c.CopyTo(copy);
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// This stub only sets the flag and sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            // No Awake or OnEnable is called here, unlike Unity, which calls both when a component
            // is added to an active object.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>A base type finds a derived component.</summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A name containing '/' is matched here as a whole name, unlike Unity, which treats it as
        /// a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);

        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);

        /// <summary>For the host: calls the method of that name on every behaviour of the object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, methodName, value);
        }

        /// <summary>Its children go with it.</summary>
        internal override void DestroyNow()
        {
            // No OnDisable or OnDestroy message is sent here, unlike Unity.
            base.DestroyNow();
            foreach (var child in transform.children.ToList())
                child.gameObject.DestroyNow();
            foreach (var c in components)
                c.destroyed = true;
            transform.Attach(null);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>A destroyed component leaves its GameObject.</summary>
        internal override void DestroyNow()
        {
            base.DestroyNow();
            gameObject.components.Remove(this);
        }

        internal void CopyTo(GameObject owner)
        {
            // This is a shallow copy, so fields that point at objects inside the original
            // hierarchy still point there. Unity instead remaps such references to the matching
            // objects in the clone.
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            owner.components.Add(c);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>A disabled behaviour, or one on an inactive object, gets no Start, Update or
        /// FixedUpdate.</summary>
        public bool enabled { get; set; } = true;
        internal bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.behaviour == this);
    }

    /// <summary>A parent's move, turn and scale carry its children.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;

        public Vector3 position
        {
            get => parent ? parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition) : localPosition;
            set => localPosition = parent ? Vector3.Scale(Quaternion.Inverse(parent.rotation) * (value - parent.position), Vector3.Inverse(parent.lossyScale)) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 up => rotation * new Vector3(0, 1);

        /// <summary>Setting it keeps the world pose.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
                localScale = value ? Vector3.Scale(s, Vector3.Inverse(value.lossyScale)) : s;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parent ? parent.children.IndexOf(this) : Engine.objects.Where(o => !o.transform.parent).ToList().IndexOf(gameObject);

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        internal void CopyLocal(Transform original)
        {
            localPosition = original.localPosition;
            localRotation = original.localRotation;
            localScale = original.localScale;
        }
    }
}
