// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public Collider collider => GetComponent<Collider>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        internal bool Live => !destroyed && !pendingDestroy && gameObject.Live;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                (this as MonoBehaviour)?.Sync();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool isOn;

        public Coroutine StartCoroutine(IEnumerator routine) => Runner.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Runner.StopCoroutines(this, routine);
        public void StopAllCoroutines() => Runner.StopCoroutines(this, null);

        internal void Sync()
        {
            if (!Live || gameObject.deferred)
            {
                return;
            }
            if (!gameObject.activeInHierarchy)
            {
                StopAllCoroutines();
            }
            else if (!awoken)
            {
                awoken = true;
                Runner.Send(this, "Awake", null);
            }
            bool on = Live && enabled && gameObject.activeInHierarchy;
            if (on != isOn)
            {
                isOn = on;
                Runner.Send(this, on ? "OnEnable" : "OnDisable", null);
            }
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount => children.Count;
        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Transform parent
        {
            get
            {
                return parentTransform;
            }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                localScale = value == null ? worldScale : Divide(worldScale, value.lossyScale);
                Runner.SyncTree(gameObject);
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        /// <summary>
        /// lossyScale is private in this stub, while Unity exposes it as a public read-only
        /// property; here it is only the per-axis product of local scales up the parent chain.
        /// </summary>
        Vector3 lossyScale
        {
            get
            {
                Vector3 scale = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
            }
        }

        /// <summary>
        /// TransformPoint and InverseTransformPoint are internal in this stub but public in Unity.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 point)
        {
            point = localPosition + localRotation * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
            return parentTransform == null ? point : parentTransform.TransformPoint(point);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentTransform != null)
            {
                point = parentTransform.InverseTransformPoint(point);
            }
            return Divide(Quaternion.Inverse(localRotation) * (point - localPosition), localScale);
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public Transform GetChild(int index) => children[index];

        public Transform FindChild(string name) => Find(name);

        public Transform Find(string name)
        {
            Transform found = this;
            foreach (string part in name.Split('/'))
            {
                found = found.children.Find(child => child.name == part);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }
    }
}
