// Stand-in for the Unity engine (not Unity's code): objects, components, the life cycle, the frame loop
// and scene loading, written from what the game's scripts call, so that they run without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool IsGone() { return destroyed; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.IsGone();
            bool bNull = (object)b == null || b.IsGone();
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>
        /// Only GameObjects can be copied here, because the cast throws for a component. Unity also
        /// accepts a component and returns the copy's matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = (GameObject)(Object)original;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = source.CopyTree(copies);
            copy.name = source.name + "(Clone)";
            // Every field, private ones too, comes over as MemberwiseClone left it, so a list
            // stays shared with the original unless it points into the copied tree. Unity copies
            // only serialized fields, and the rest keep their initial values.
            foreach (Component part in copies.Values.OfType<Component>())
            {
                for (Type type = part.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(part) is Object target && copies.TryGetValue(target, out Object own))
                        {
                            field.SetValue(part, own);
                        }
                    }
                }
            }
            foreach (GameObject part in copy.Tree())
            {
                Engine.Wake(part);
            }
            return (T)(Object)copy;
        }

        /// <summary>
        /// Destruction here is immediate, and a component takes its whole GameObject with it;
        /// OnDisable runs but OnDestroy never does. Unity waits until the end of the frame, removes
        /// only the given component and calls OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject ?? ((Component)obj).gameObject;
            if (gameObject.destroyed)
            {
                return;
            }
            if (gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject part in gameObject.Tree())
            {
                part.destroyed = true;
                Engine.objects.Remove(part);
            }
            gameObject.transform.parent = null;
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        /// <summary>
        /// A component passed here throws on the cast, whereas Unity keeps the component's
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws for a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            List<GameObject> changed = Tree().Where(o => o.activeInHierarchy != value).ToList();
            activeSelf = value;
            foreach (GameObject part in changed.Where(o => o.activeInHierarchy == value))
            {
                if (value)
                {
                    Engine.Wake(part);
                }
                else
                {
                    foreach (MonoBehaviour behaviour in part.components.OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken))
                    {
                        behaviour.routines.Clear();
                        Engine.Call(behaviour, "OnDisable");
                    }
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            if (component is Transform own)
            {
                own.parent = transform.parent;
                transform.parent = null;
                components.Remove(transform);
                transform = own;
            }
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Wake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                received |= Engine.Call(behaviour, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree())).ToList();
        }

        internal GameObject CopyTree(Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.components.Clear();
            copies[this] = copy;
            foreach (Component component in components)
            {
                Component part = component.CopyTo(copy);
                copies[component] = part;
                if (part is Transform own)
                {
                    copy.transform = own;
                }
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.CopyTree(copies).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        internal override bool IsGone() { return gameObject == null; }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal virtual Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            owner.components.Add(copy);
            return copy;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so switching it calls neither OnEnable nor OnDisable, unlike
        /// Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal List<KeyValuePair<string, IEnumerator>> routines = new List<KeyValuePair<string, IEnumerator>>();

        /// <summary>
        /// Yielded values are ignored and each routine moves on once a frame, so a WaitForSeconds
        /// resumes on the next frame, unlike in Unity. Nothing is returned, where Unity returns a
        /// Coroutine.
        /// </summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            MethodInfo method = Engine.Method(GetType(), methodName);
            var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            if (routine.MoveNext())
            {
                routines.Add(new KeyValuePair<string, IEnumerator>(methodName, routine));
            }
        }

        public void StopCoroutine(string methodName)
        {
            routines.RemoveAll(r => r.Key == methodName);
        }

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CopyTo(owner);
            copy.awoken = copy.started = false;
            copy.routines = new List<KeyValuePair<string, IEnumerator>>();
            return copy;
        }
    }

    public class Transform : Component
    {
        private Vector3 local;
        private Quaternion localRotation = Quaternion.identity;
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            // Local position and rotation stay as they were, so the world position changes with
            // the new parent. Unity's parent setter keeps the world position.
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public Vector3 localPosition { get { return local; } set { local = value; } }

        public Vector3 position
        {
            get { return parent == null ? local : parent.position + parent.rotation * local; }
            set { local = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            float flat = (float)Math.Sqrt(d.x * d.x + d.z * d.z);
            rotation = Quaternion.Euler(-(float)Math.Atan2(d.y, flat) * Mathf.Rad2Deg, (float)Math.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f);
        }

        /// <summary>
        /// Only a direct child's own name matches here, whereas Unity also accepts a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string childName)
        {
            return children.FirstOrDefault(c => c.name == childName);
        }

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (Transform)base.CopyTo(owner);
            copy.parentTransform = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
    }

    public struct Scene
    {
        public string name;
    }

    /// <summary>The host's side of the engine: the live objects, the frame loop and the scenes.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static bool building;
        internal static string pendingScene;
        internal static string activeScene = string.Empty;

        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => o.activeInHierarchy).ToList(); } }

        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static string SceneName(int index) { return scenes[index].Key; }

        /// <summary>Destroys every object, kept ones too, and forgets a pending scene load.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList())
            {
                Object.Destroy(o);
            }
            pendingScene = null;
        }

        /// <summary>One frame: Start where due, FixedUpdate, Update, coroutines, LateUpdate, rendering, a pending load.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Input.NextFrame();
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                if (Running(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // FixedUpdate runs exactly once a frame, with the frame's delta time. Unity runs it
            // zero or more times a frame at its fixed time step.
            Each("FixedUpdate");
            Each("Update");
            foreach (MonoBehaviour b in Live().Where(b => b.started))
            {
                foreach (var routine in b.routines.ToList())
                {
                    if (Running(b) && b.routines.Contains(routine) && !routine.Value.MoveNext())
                    {
                        b.routines.Remove(routine);
                    }
                }
            }
            Each("LateUpdate");
            foreach (Camera camera in objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToList())
            {
                foreach (string step in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
                {
                    foreach (MonoBehaviour b in camera.gameObject.components.OfType<MonoBehaviour>().Where(Running).ToList())
                    {
                        Call(b, step);
                    }
                }
            }
            if (pendingScene != null)
            {
                Load();
            }
        }

        static void Load()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
            {
                Object.Destroy(o);
            }
            activeScene = name;
            int before = objects.Count;
            building = true;
            try
            {
                scenes.First(s => s.Key == name).Value();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject o in objects.Skip(before).ToList())
            {
                Wake(o);
            }
            Debug.Log("scene loaded: " + name);
        }

        static List<MonoBehaviour> Live()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        static bool Running(MonoBehaviour b)
        {
            return !b.gameObject.destroyed && b.gameObject.activeInHierarchy && b.enabled;
        }

        static void Each(string step)
        {
            foreach (MonoBehaviour b in Live().Where(b => b.started))
            {
                if (Running(b))
                {
                    Call(b, step);
                }
            }
        }

        /// <summary>Awake (the first time), then OnEnable, for each behaviour of an object that has just become active.</summary>
        internal static void Wake(GameObject gameObject)
        {
            foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Wake(b);
            }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (building || b.gameObject.destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.gameObject.destroyed && b.gameObject.activeInHierarchy)
            {
                Call(b, "OnEnable");
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                }
                methods[key] = method;
            }
            return method;
        }

        internal static bool Call(MonoBehaviour behaviour, string name, object value = null)
        {
            MethodInfo method = Method(behaviour.GetType(), name);
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = Engine.SceneName(sceneBuildIndex); }

        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
