// Stand-in for the Unity engine (UnityEngine): base Object with Unity's null, Destroy, Instantiate and object lookup.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool pendingDestroy;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            // Uses the short type name, while Unity prints the namespace-qualified one, such as
            // UnityEngine.GameObject.
            return name + " (" + GetType().Name + ")";
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return !a && !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public static void Destroy(Object obj)
        {
            // Destroying a Transform is ignored silently here; Unity logs an error telling the
            // caller to destroy the GameObject instead.
            if (!obj || obj.pendingDestroy || obj is Transform)
            {
                return;
            }
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                gameObject.MarkPending();
            }
            obj.pendingDestroy = true;
            Runner.pendingDestroys.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject gameObject = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
            if (gameObject != null)
            {
                gameObject.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be cloned here; any other Object fails the cast, though Unity
            // also clones components and assets.
            return Runner.Clone((GameObject)original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Runner.Clone((GameObject)original, position, rotation);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object found in FindAll(type))
            {
                return found;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object found in FindAll(typeof(T), includeInactive))
            {
                list.Add((T)found);
            }
            return list.ToArray();
        }

        static IEnumerable<Object> FindAll(Type type, bool includeInactive = false)
        {
            foreach (GameObject gameObject in Runner.objects)
            {
                if (!gameObject.Live || !(includeInactive || gameObject.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(gameObject))
                {
                    yield return gameObject;
                }
                foreach (Component component in gameObject.components)
                {
                    if (!component.pendingDestroy && type.IsInstanceOfType(component))
                    {
                        yield return component;
                    }
                }
            }
        }
    }
}
