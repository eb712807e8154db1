// Stand-in for the Unity engine (UnityEngine): GameObject with its components, tag, layer and active state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        internal bool deferred;
        internal bool keepOnLoad;
        internal bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            deferred = Runner.building;
            Runner.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        internal bool Live => !destroyed && !pendingDestroy && !prefab;

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                Runner.SyncTree(this);
            }
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => (T)(object)InChildren(typeof(T), false).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        /// <summary>
        /// This walks every parent whether active or not, while Unity's default
        /// GetComponentInParent skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component found = t.gameObject.GetComponent(typeof(T));
                if (found != null)
                {
                    return (T)(object)found;
                }
            }
            return default(T);
        }

        internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                foreach (Component c in child.gameObject.InChildren(type, includeInactive))
                {
                    yield return c;
                }
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null)
                {
                    AddComponent(required.type);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                Runner.InitFields(behaviour, 0);
                behaviour.Sync();
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour && !prefab)
            {
                Runner.behaviours.Add((MonoBehaviour)component);
            }
        }

        internal void MarkPending()
        {
            pendingDestroy = true;
            components.ForEach(c => c.pendingDestroy = true);
            transform.children.ForEach(child => child.gameObject.MarkPending());
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && !c.pendingDestroy)
                {
                    Runner.Send((MonoBehaviour)c, methodName, value);
                }
            }
        }

        /// <summary>
        /// An undefined tag gives an empty array here; Unity throws a UnityException for a tag that
        /// is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Runner.objects.Where(g => g.tag == tag && g.Live && g.activeInHierarchy).ToArray();
    }
}
