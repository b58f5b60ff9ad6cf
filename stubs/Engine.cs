// Stand-in for the Unity engine's core: objects, components, hierarchy, lifecycle, serialization,
// coroutines, the frame loop, time, scenes and JsonUtility. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName, bool isValidateFunction = false, int priority = 0) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string objectName = "";
        /// <summary>
        /// Members of a destroyed object still answer here, unlike Unity, where reading name or
        /// other members of a destroyed object throws MissingReferenceException; only == and Equals
        /// treat it as null.
        /// </summary>
        internal bool destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value; }

        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Engine.Clone(original, parent, worldPositionStays);
        }

        public static void Destroy(Object obj) { if (obj != null) Engine.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Find(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.Find(type).ToList();
            var array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                array.SetValue(found[i], i);
            return (Object[])array;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal SceneData scene;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            scene = Engine.building ?? SceneManager.active;
            Engine.objects.Add(this);
            Attach(Activator.CreateInstance(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform)) as Component);
            foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
        }
        // Live: in a loaded scene (not a prefab) and not destroyed, so it takes lifecycle calls.
        internal bool Live { get { return scene != null && scene.loaded && !scene.prefab && !destroyed; } }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
                return Engine.MakeRect(this);
            var c = (Component)Activator.CreateInstance(type, true);
            Serialization.Fill(c, 0);
            Attach(c);
            var mb = c as MonoBehaviour;
            if (mb != null && Engine.building == null && Live && activeInHierarchy)
                Engine.Activate(mb);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Engine.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentT)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            Engine.HierarchyChanged(this, was);
        }

        public static GameObject Find(string name)
        {
            // Only an exact whole-name match counts here, unlike Unity's GameObject.Find, which
            // also takes a slash-separated path through the hierarchy.
            return Engine.objects.FirstOrDefault(g => g.name == name && g.Live && g.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component has is dropped silently here, unlike Unity's
            // SendMessage, whose default RequireReceiver option logs an error.
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                Engine.Send(mb, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        internal override string GetName() { return go != null ? go.name : base.GetName(); }
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && go.activeInHierarchy && go.Live)
                {
                    if (value) Engine.Activate(mb);
                    else Engine.Deactivate(mb);
                }
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines.Where(c => c.owner == this))
                co.done = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        /// <summary>
        /// No Awake or OnEnable is sent to the new instance here, unlike Unity, which calls both on
        /// a ScriptableObject as it is created.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.Fill(so, 0);
            return so;
        }
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 lp;
        [SerializeField] internal Quaternion lr = Quaternion.identity;
        [SerializeField] internal Vector3 ls = Vector3.one;
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 lossyScale { get { var s = ls; if (parentT != null) s.Scale(parentT.lossyScale); return s; } }

        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            p.Scale(ls);
            var v = lr * p + lp;
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(lr) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - lp);
            return new Vector3(v.x / ls.x, v.y / ls.y, v.z / ls.z);
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Only a direct child with that exact name is found here, unlike Unity's Transform.Find,
        /// which also follows a slash-separated path to deeper descendants.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT)
                return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (parentT != null)
                parentT.children.Remove(this);
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
                Engine.SetScene(gameObject, p.gameObject.scene);
            }
            // Only world position and rotation are kept here; Unity also adjusts localScale so the
            // world scale stays the same when worldPositionStays is true.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            Engine.HierarchyChanged(gameObject, was);
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < childCount; i++)
                yield return GetChild(i);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax = new Vector2(1, 1), anchoredPosition;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float until;
        internal bool endOfFrame, done;
        internal int steppedFrame = -1;
        internal AsyncOperation op;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
        internal Action<AsyncOperation> update;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        internal static float frameDelta;
        internal static bool inFixed;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
    }

    public static class Application
    {
        public static bool isPlaying { get { return Host.Running; } }
        /// <summary>
        /// isEditor and platform are fixed here, to false and Android, unlike Unity, which reports
        /// the platform it is really running on.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath { get { return Host.persistentDataPath; } }
        public static string version { get { return Host.version; } }
        /// <summary>
        /// Setting this changes nothing here, since every Frame advances a fixed 1/60 of a second,
        /// while Unity paces its real frames by it.
        /// </summary>
        public static int targetFrameRate = 60;
        /// <summary>
        /// The URL is only logged here; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Host.Print("[device] OpenURL " + url); }
        public static void Quit()
        {
            if (!Host.Running)
                return;
            Host.Broadcast("OnApplicationQuit", null);
            Host.Running = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) { Host.Print(Convert.ToString(message)); }
        public static void LogWarning(object message, Object context = null) { Host.Print("Warning: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message, Object context = null) { Host.Print("Error: " + message); }
        public static void LogException(Exception exception) { Host.Print("Exception: " + exception); }
    }

    public static class JsonUtility
    {
        static readonly Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new Serialization.FieldsResolver(),
            ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return Newtonsoft.Json.JsonConvert.SerializeObject(obj, settings); }
        public static T FromJson<T>(string json)
        {
            var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, settings);
            if (obj == null)
                throw new ArgumentException("JSON parse error: empty data");
            Serialization.Fill(obj, 0);
            return obj;
        }
    }

    // Unity's serializer rules: which fields are serialized, the filling of null ones, and the copy of Instantiate.
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (cache.TryGetValue(type, out fields))
                return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
            return cache[type] = list.ToArray();
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
                && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEventBase).IsAssignableFrom(t))
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        internal static void Fill(object obj, int depth)
        {
            if (depth > 7 || obj is UnityEventBase)
                return;
            foreach (var f in Fields(obj.GetType()))
            {
                var t = f.FieldType;
                var value = f.GetValue(obj);
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t) || IsSerializableClass(t)) value = Activator.CreateInstance(t, true);
                    else continue;
                    f.SetValue(obj, value);
                }
                if (IsSerializableClass(t))
                    Fill(value, depth + 1);
            }
        }

        internal static void Copy(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || depth > 7)
                return value;
            var o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var e = value as UnityEventBase;
            if (e != null)
                return e.CloneFor(map);
            var t = value.GetType();
            if (t.IsArray)
            {
                var src = (Array)value;
                var array = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                    array.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
                return array;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value)
                    list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (IsSerializableClass(t))
            {
                var copy = Activator.CreateInstance(t, true);
                Copy(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        internal class FieldsResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Fields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }

    // The engine's inner workings: lifecycle, messages, coroutines, cloning, destruction and the frame.
    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static SceneData building;
        internal static int frame;
        static float fixedTime;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToArray())
                foreach (var g in Tree(child.gameObject))
                    yield return g;
        }

        internal static IEnumerable<Object> Find(Type type)
        {
            var live = objects.Where(g => g.Live && g.activeInHierarchy);
            return type == typeof(GameObject) ? live.Cast<Object>() : live.SelectMany(g => g.components).Where(type.IsInstanceOfType).Cast<Object>();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => g.Live && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static MethodInfo Method(Type type, string name, bool withArg)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methods.TryGetValue(type, out byName))
                methods[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            var key = name + withArg;
            if (!byName.TryGetValue(key, out m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters)
                        .OrderBy(x => x.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
                byName[key] = m;
            }
            return m;
        }

        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Method(mb.GetType(), name, arg != null);
            if (m == null || mb.destroyed)
                return;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enabledCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.enabledCalled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            // This also runs when only enabled is set to false, so coroutines stop then too,
            // unlike Unity, where disabling a MonoBehaviour leaves its coroutines running and only
            // deactivating or destroying its object stops them.
            foreach (var co in coroutines.Where(c => c.owner == mb))
                co.done = true;
            if (mb.enabledCalled)
            {
                mb.enabledCalled = false;
                Send(mb, "OnDisable");
            }
        }

        // Runs Awake/OnEnable or OnDisable over a subtree whose active-in-hierarchy state changed.
        internal static void HierarchyChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || !go.Live || building != null)
                return;
            foreach (var g in Tree(go).Where(g => g == go || g.active).ToList())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now && g.activeInHierarchy) Activate(mb);
                    else if (!now) Deactivate(mb);
                }
        }

        internal static void SetScene(GameObject go, SceneData scene)
        {
            foreach (var g in Tree(go))
                g.scene = scene;
        }

        internal static RectTransform MakeRect(GameObject go)
        {
            var old = go.transform;
            var rect = old as RectTransform;
            if (rect != null)
                return rect;
            rect = new RectTransform { lp = old.lp, lr = old.lr, ls = old.ls, parentT = old.parentT, children = old.children, go = go };
            if (old.parentT != null)
                old.parentT.children[old.parentT.children.IndexOf(old)] = rect;
            foreach (var c in old.children)
                c.parentT = rect;
            go.components[0] = rect;
            old.destroyed = true;
            return rect;
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            var comp = original as Component;
            var root = comp != null ? comp.gameObject : original as GameObject;
            if (root == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.Copy(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var saved = building;
            building = parent != null ? parent.gameObject.scene : (saved ?? SceneManager.active);
            var rootCopy = CloneTree(root, map);
            building = saved;
            rootCopy.name = root.name + "(Clone)";
            foreach (var pair in map)
                Serialization.Copy(pair.Key, pair.Value, map, 0);
            var t = rootCopy.transform;
            if (parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
                if (worldPositionStays)
                {
                    t.position = root.transform.position;
                    t.rotation = root.transform.rotation;
                }
            }
            else
            {
                t.lp = root.transform.position;
                t.lr = root.transform.rotation;
            }
            if (building == null)
                HierarchyChanged(rootCopy, false);
            return comp != null ? map[comp] : rootCopy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.active = src.active;
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (var c in src.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in src.transform.children)
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.parentT = copy.transform;
                copy.transform.children.Add(cg.transform);
            }
            return copy;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null)
            {
                if (go.transform.parentT != null)
                    go.transform.parentT.children.Remove(go.transform);
                foreach (var g in Tree(go).ToList())
                {
                    foreach (var mb in g.components.OfType<MonoBehaviour>())
                    {
                        if (g.Live)
                            Deactivate(mb);
                        if (mb.awoken)
                            Send(mb, "OnDestroy");
                        mb.destroyed = true;
                    }
                    foreach (var c in g.components)
                        c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (comp != null)
            {
                var mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    Deactivate(mb);
                    if (mb.awoken)
                        Send(mb, "OnDestroy");
                }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else
                obj.destroyed = true;
        }

        internal static void Step(Coroutine co)
        {
            co.steppedFrame = frame;
            co.endOfFrame = false;
            while (!co.done && co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                // A yielded Coroutine is not awaited here: it falls through as an ordinary value
                // and the caller resumes on the next frame, unlike Unity, which resumes the caller
                // only once that coroutine has finished.
                var wait = y as WaitForSeconds;
                co.until = wait != null ? Time.time + wait.seconds : 0;
                co.endOfFrame = y is WaitForEndOfFrame;
                co.op = y as AsyncOperation;
                return;
            }
            co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                    co.done = true;
                else if (co.steppedFrame != frame && co.endOfFrame == endOfFrame && Time.time >= co.until && (co.op == null || co.op.isDone))
                    Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static List<Action> nextFrame = new List<Action>();
        internal static List<AsyncOperation> operations = new List<AsyncOperation>();

        internal static void Frame()
        {
            frame++;
            float dt = 1f / 60f;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.frameDelta = dt * Time.timeScale;
            Time.time += Time.frameDelta;

            var actions = nextFrame.ToList();
            nextFrame.Clear();
            foreach (var a in actions)
                a();
            foreach (var op in operations.ToList())
                op.update(op);
            operations.RemoveAll(o => o.isDone);

            foreach (var mb in Behaviours())
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }

            fixedTime += Time.frameDelta;
            while (fixedTime >= Time.fixedDeltaTime && Time.timeScale > 0)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (var mb in Behaviours())
                    if (mb.started && mb.isActiveAndEnabled)
                        Send(mb, "FixedUpdate");
                Physics.Step();
                Time.inFixed = false;
            }

            // Besides FixedUpdate, Update and OnGUI no per-frame message is sent here; Unity also
            // sends LateUpdate after Update and the yield-null coroutines.
            foreach (var mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled)
                    Send(mb, "Update");
            RunCoroutines(false);

            // OnGUI goes out once a frame here and before the camera messages; Unity calls it once
            // per GUI event, often several times a frame, and after the cameras have rendered.
            foreach (var mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled)
                    Send(mb, "OnGUI");
            GUI.EndPass();
            foreach (var cam in Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
            {
                cam.gameObject.SendMessage("OnPreRender");
                cam.gameObject.SendMessage("OnPostRender");
            }
            RunCoroutines(true);

            // Queued Destroy calls take effect here, after OnGUI and the end-of-frame coroutines;
            // Unity carries out delayed destruction after the Update loop but before rendering.
            foreach (var obj in destroyQueue.ToList())
                DestroyNow(obj);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        internal static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            operations.Clear();
            building = null;
            frame = 0;
            fixedTime = 0;
            Time.time = Time.unscaledTime = 0;
            Time.timeScale = 1;
            SceneManager.Reset();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string name;
        public bool loaded, prefab;
    }

    public struct Scene
    {
        internal SceneData data;
        public bool IsValid() { return data != null && data.loaded; }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object obj) { return obj is Scene && ((Scene)obj).data == data; }
        public override int GetHashCode() { return data == null ? 0 : data.GetHashCode(); }
    }

    public static class SceneManager
    {
        internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static List<SceneData> loaded = new List<SceneData>();
        internal static SceneData active;
        internal static SceneData prefabs = new SceneData { name = "(prefabs)", loaded = true, prefab = true };

        internal static void Reset()
        {
            loaded.Clear();
            active = new SceneData { name = "Untitled", loaded = true };
            loaded.Add(active);
        }

        public static int sceneCount { get { return loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene { data = active }; }
        public static Scene GetSceneAt(int index) { return new Scene { data = loaded[index] }; }
        public static Scene GetSceneByName(string name) { return new Scene { data = loaded.FirstOrDefault(s => s.name == name) }; }

        // Builds a scene from its registered builder; the lifecycle runs once the whole scene exists, as a load does.
        internal static SceneData Build(string name)
        {
            Action build;
            // An unknown scene throws here; Unity's LoadScene logs an error instead and does not
            // throw.
            if (!builders.TryGetValue(name, out build))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            var scene = new SceneData { name = name };
            var saved = Engine.building;
            Engine.building = scene;
            try
            {
                build();
            }
            finally
            {
                Engine.building = saved;
            }
            scene.loaded = true;
            loaded.Add(scene);
            foreach (var root in Engine.objects.Where(g => g.scene == scene && g.transform.parent == null).ToList())
                Engine.HierarchyChanged(root, false);
            return scene;
        }

        /// <summary>
        /// The load happens inside this call here, unlike Unity, where LoadScene takes effect on
        /// the next frame.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToList())
                    Unload(s);
                active = Build(name);
            }
            else
                Build(name);
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(name))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            var op = new AsyncOperation();
            op.update = o =>
            {
                if (o.progress < 0.9f)
                    o.progress = Mathf.Min(0.9f, o.progress + 0.3f);
                else if (o.allowSceneActivation)
                {
                    LoadScene(name, mode);
                    o.progress = 1;
                    o.isDone = true;
                }
            };
            Engine.operations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // The scene's objects are destroyed inside this call, before the operation is even
            // returned, unlike Unity, which unloads over later frames.
            Unload(scene.data);
            var op = new AsyncOperation { progress = 1 };
            op.update = o => o.isDone = true;
            Engine.operations.Add(op);
            return op;
        }

        static void Unload(SceneData scene)
        {
            foreach (var root in Engine.objects.Where(g => g.scene == scene && g.transform.parent == null).ToList())
                Engine.DestroyNow(root);
            scene.loaded = false;
            loaded.Remove(scene);
        }
    }
}

namespace StandIn
{
    using UnityEngine;
    using UnityEngine.SceneManagement;

    // The host's side of the engine: what the start program and the tests drive.
    public static class Host
    {
        public static string persistentDataPath = ".";
        public static string version = "1.0";
        public static bool Running = true;
        public static List<string> Log = new List<string>();

        public static void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        public static void RegisterScene(string name, Action build) { SceneManager.builders[name] = build; }

        public static GameObject Prefab(string name)
        {
            var saved = Engine.building;
            Engine.building = SceneManager.prefabs;
            var go = new GameObject(name);
            Engine.building = saved;
            return go;
        }

        public static void Start(string firstScene)
        {
            Reset();
            SceneManager.LoadScene(firstScene);
        }

        public static void Frame()
        {
            if (Running)
                Engine.Frame();
        }

        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0 && Running; i--)
                Engine.Frame();
        }

        public static void Broadcast(string method, object arg)
        {
            foreach (var go in Engine.objects.Where(g => g.Live && g.activeInHierarchy).ToList())
                go.SendMessage(method, arg);
        }

        public static void NextFrame(Action action) { Engine.nextFrame.Add(action); }

        public static void Reset()
        {
            Engine.Reset();
            Log.Clear();
            Running = true;
            Random.InitState(1);
            Device.Reset();
            Activity.Reset();
            Physics.Reset();
        }
    }
}
