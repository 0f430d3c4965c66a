// Stand-in for the Unity engine (see README): objects, components, transforms and the messages and
// coroutines of behaviours. The engine itself is not here; this is the plain part the scripts run on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool IsDead => destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDead, bNull = b is null || b.IsDead;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        internal Object Copy() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Instantiate(original, position, rotation, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = original.Clone();
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeInHierarchy) copy.Activate();
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj != null) pendingDestroy.Add(obj);
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent here, and children go with their parent silently.
        /// Unity sends both messages to the awakened behaviours of a destroyed object.
        /// </summary>
        internal static void DestroyPending()
        {
            foreach (Object obj in pendingDestroy.ToList())
            {
                if (obj is GameObject go) go.DestroyNow();
                else if (obj is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            pendingDestroy.Clear();
        }
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal string scene;
        internal bool asset;
        bool active = true;

        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            scene = SceneManager.building ?? SceneManager.loaded.FirstOrDefault();
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public bool activeSelf => active;
        internal bool activeInHierarchy => !asset && !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Deactivating sends nothing here, whereas Unity sends OnDisable to the enabled
            // behaviours of every object that leaves the active hierarchy.
            if (active == value) return;
            active = value;
            if (activeInHierarchy) Activate();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            // Unity's serializer creates every public UnityEvent field.
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            if (c is MonoBehaviour m && activeInHierarchy) m.Activate();
            return c;
        }

        internal void Activate()
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Activate();
            foreach (Transform child in transform.children.ToList())
            {
                if (child.gameObject.active) child.gameObject.Activate();
            }
        }

        internal GameObject Clone()
        {
            GameObject copy = new GameObject(name) { layer = layer, tag = tag, active = active };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components.Where(c => c != transform))
            {
                // MemberwiseClone copies fields shallowly. A cloned behaviour's references to
                // objects of the original's hierarchy, and its lists and arrays, still point at
                // the original's. Unity's Instantiate instead gives the copy its own lists and
                // arrays and remaps such references to the clone.
                Component k = (Component)c.Copy();
                k.gameObject = copy;
                if (k is MonoBehaviour m) m.awake = m.started = false;
                copy.components.Add(k);
            }
            foreach (Transform child in transform.children) child.gameObject.Clone().transform.Attach(copy.transform);
            return copy;
        }

        internal void DestroyNow()
        {
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyNow();
            destroyed = true;
            all.Remove(this);
            transform.parent?.children.Remove(transform);
        }

        internal static void DestroyAll(string sceneName)
        {
            foreach (GameObject go in all.ToList())
            {
                if (sceneName == null || go.scene == sceneName) go.DestroyNow();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool IsDead => destroyed || gameObject.destroyed;

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                // Setting enabled to false sends no OnDisable here, unlike Unity, which sends it
                // when the behaviour is on an active object.
                if (on == value) return;
                on = value;
                if (value && this is MonoBehaviour m && gameObject.activeInHierarchy) m.Send("OnEnable");
            }
        }

        internal bool isActiveAndEnabled => on && !IsDead && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awake, started;

        // Messages are private methods found by name, as Unity finds them.
        internal void Send(string message, object arg = null)
        {
            if (!messages.TryGetValue((GetType(), message), out MethodInfo m))
            {
                m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(GetType(), message)] = m;
            }
            try
            {
                m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                // The first exception thrown from a message ends the whole host call that sent it,
                // Frame included. Unity instead logs such an exception and goes on with the other
                // scripts and the rest of the frame.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal void Activate()
        {
            if (!awake)
            {
                awake = true;
                Send("Awake");
            }
            if (enabled) Send("OnEnable");
        }

        // Runs the routine at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == this)) c.done = true;
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.IsDead || !c.owner.gameObject.activeInHierarchy) c.done = true;
                if (!c.done && c.Ready) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object current;
        double resumeAt;
        int steppedFrame = -1;

        internal bool Ready =>
            steppedFrame != Time.frameCount
            && (current is WaitForSeconds ? Time.now + 1e-5 >= resumeAt : !(current is Coroutine inner) || inner.done);

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            do
            {
                if (done || !routine.MoveNext())
                {
                    done = true;
                    return;
                }
                current = routine.Current;
                if (current is WaitForSeconds wait) resumeAt = Time.now + wait.seconds;
            }
            while (current is Coroutine inner && inner.done);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent => parentTransform;
        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 forward
        {
            get => rotation * new Vector3(0f, 0f, 1f);
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right => rotation * new Vector3(1f, 0f, 0f);
        public Vector3 up => rotation * new Vector3(0f, 1f, 0f);

        // Keeps the world position and rotation.
        public void SetParent(Transform parent)
        {
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("A transform cannot be parented to itself or to its own child");
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Attach(parent);
            position = worldPosition;
            rotation = worldRotation;
        }

        internal void Attach(Transform parent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }

        public bool IsChildOf(Transform parent) => this == parent || (parentTransform != null && parentTransform.IsChildOf(parent));

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }
    }
}
