// Stand-in for the Unity engine (UnityEngine): the player loop that builds scenes, steps frames and sends Unity's messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Runner
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public static float FrameTime = 0.02f;
        public static bool QuitRequested;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;
        internal static object pendingLevel;
        static readonly Dictionary<int, (string Name, Action Build)> scenes = new Dictionary<int, (string Name, Action Build)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = (name, build);
        }

        public static void LoadScene(string name)
        {
            foreach (KeyValuePair<int, (string Name, Action Build)> scene in scenes)
            {
                if (scene.Value.Name == name)
                {
                    LoadScene(scene.Key);
                    return;
                }
            }
            Debug.LogError("Scene '" + name + "' is not registered");
        }

        public static void LoadScene(int buildIndex)
        {
            if (!scenes.TryGetValue(buildIndex, out (string Name, Action Build) scene))
            {
                Debug.LogError("Scene " + buildIndex + " is not registered");
                return;
            }
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (gameObject.transform.parent == null && !gameObject.keepOnLoad)
                {
                    DestroyNow(gameObject);
                }
            }
            Application.loadedLevel = buildIndex;
            Application.loadedLevelName = scene.Name;
            building = true;
            try
            {
                scene.Build();
            }
            finally
            {
                building = false;
            }
            GameObject[] built = objects.Where(g => g.deferred).ToArray();
            foreach (GameObject gameObject in built)
            {
                gameObject.deferred = false;
            }
            foreach (GameObject gameObject in built)
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    (component as MonoBehaviour)?.Sync();
                }
            }
        }

        public static void Step()
        {
            Frame();
            Debug.Flush();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameTime - 0.001); i > 0 && !QuitRequested; i--)
            {
                Frame();
            }
            Debug.Flush();
        }

        static void Frame()
        {
            frame++;
            // deltaTime is always FrameTime times timeScale, unlike Unity, where it measures the
            // real length of the last frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.now += Time.deltaTime;
            Input.NextFrame();
            Broadcast("Start");
            Broadcast("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner.Live)
                {
                    coroutine.done = true;
                }
                if (!coroutine.done && coroutine.frame < frame && Time.now >= coroutine.resumeAt)
                {
                    Advance(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
            Animator.StepAll();
            Broadcast("LateUpdate");
            // Physics moves once per frame, after LateUpdate, by the frame's deltaTime, unlike
            // Unity, which steps physics at a fixed timestep before Update.
            Physics.Step(Time.deltaTime);
            while (pendingDestroys.Count > 0)
            {
                Object[] pending = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                Array.ForEach(pending, DestroyNow);
            }
            if (pendingLevel != null)
            {
                object level = pendingLevel;
                pendingLevel = null;
                if (level is int)
                {
                    LoadScene((int)level);
                }
                else
                {
                    LoadScene((string)level);
                }
            }
        }

        static void Broadcast(string method)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started != (method == "Start") && behaviour.isOn && behaviour.Live)
                {
                    behaviour.started = true;
                    Send(behaviour, method, null);
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (gameObject.transform.parent == null)
                {
                    DestroyNow(gameObject);
                }
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            pendingLevel = null;
            building = false;
            QuitRequested = false;
            frame = 0;
            Time.now = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.Clear();
            PlayerPrefs.DeleteAll();
            Resources.assets.Clear();
            Social.Clear();
            AudioListener.volume = 1;
            Application.loadedLevel = 0;
            Application.loadedLevelName = "";
            Debug.Flush();
        }

        public static void Prefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            objects.Remove(gameObject);
            behaviours.RemoveAll(b => b.gameObject == gameObject);
            foreach (Transform child in gameObject.transform.children)
            {
                Prefab(child.gameObject);
            }
        }

        internal static void SyncTree(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                (component as MonoBehaviour)?.Sync();
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                SyncTree(child.gameObject);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            obj.pendingDestroy = true;
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                gameObject.MarkPending();
                Array.ForEach(gameObject.components.ToArray(), DestroyNow);
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
            }
            MonoBehaviour behaviour = obj as MonoBehaviour;
            if (behaviour != null)
            {
                if (behaviour.isOn)
                {
                    behaviour.isOn = false;
                    Send(behaviour, "OnDisable", null);
                }
                if (behaviour.awoken)
                {
                    Send(behaviour, "OnDestroy", null);
                }
                StopCoroutines(behaviour, null);
                behaviours.Remove(behaviour);
            }
            Component component = obj as Component;
            if (component != null && !(component is Transform))
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        internal static void Send(MonoBehaviour behaviour, string name, object value)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                }
                methods[(type, name)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator)
                {
                    behaviour.StartCoroutine((IEnumerator)result);
                }
            }
            catch (TargetInvocationException exception)
            {
                Report(exception.InnerException);
            }
        }

        internal static void Report(Exception exception)
        {
            string where = (exception.StackTrace ?? "").Split('\n')[0].TrimEnd();
            // Only the exception's type, its message and the first line of its stack trace are
            // printed, whereas Unity logs the full stack trace.
            Debug.Print(exception.GetType().Name + ": " + exception.Message + (where == "" ? "" : Environment.NewLine + where));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.owner == (object)owner && (routine == null || coroutine.routine == routine))
                {
                    coroutine.done = true;
                }
            }
        }

        static void Advance(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                }
            }
            catch (Exception exception)
            {
                coroutine.done = true;
                Report(exception);
            }
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.frame = frame;
            coroutine.resumeAt = wait == null ? 0 : Time.now + wait.seconds - 0.00001;
        }

        internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> originals = new List<Component>();
            GameObject copy = CopyTree(original, map, originals);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = position ?? original.transform.position;
            copy.transform.localRotation = rotation ?? original.transform.rotation;
            foreach (Component component in originals)
            {
                CopyFields(component, map[component], map, 0);
            }
            SyncTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map, List<Component> originals)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            Transform from = original.transform;
            Transform to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[original] = copy;
            map[from] = to;
            foreach (Component component in original.components)
            {
                if (!(component is Transform) && !component.destroyed)
                {
                    Component added = (Component)Activator.CreateInstance(component.GetType(), true);
                    copy.Attach(added);
                    map[component] = added;
                    originals.Add(component);
                }
            }
            foreach (Transform child in from.children)
            {
                Transform childCopy = CopyTree(child.gameObject, map, originals).transform;
                childCopy.parentTransform = to;
                to.children.Add(childCopy);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            if (from is Behaviour)
            {
                ((Behaviour)to).isEnabled = ((Behaviour)from).isEnabled;
            }
            for (Type t = from.GetType(); !IsEngineBase(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    if (engine || IsSerialized(field))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object)
            {
                return map.TryGetValue((Object)value, out Object mapped) ? mapped : value;
            }
            if (value is Array && depth < 10)
            {
                Array array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return array;
            }
            if (value != null && IsList(value.GetType()) && depth < 10)
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            if (value == null || !IsCustom(value.GetType()) || depth >= 10)
            {
                return value;
            }
            object copy = New(value.GetType());
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        internal static void InitFields(object target, int depth)
        {
            for (Type t = target.GetType(); !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    Type type = field.FieldType;
                    if (field.GetValue(target) != null || !IsSerialized(field) || depth > 7)
                    {
                        continue;
                    }
                    object value = type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : IsList(type) || IsCustom(type) ? New(type) : null;
                    if (value != null && IsCustom(type))
                    {
                        InitFields(value, depth + 1);
                    }
                    field.SetValue(target, value);
                }
            }
        }

        static bool IsEngineBase(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsCustom(Type t) => !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));

        static bool IsSerializable(Type t) => t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsCustom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType())) || (IsList(t) && IsSerializable(t.GetGenericArguments()[0]));

        static bool IsSerialized(FieldInfo field) => !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && IsSerializable(field.FieldType);

        static object New(Type t) => t.IsValueType || t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
    }
}
