// Stand-in for the Unity engine: objects and the engine's null, game objects, components, behaviours,
// scriptable objects and the transform hierarchy. Lifecycle calls are made by Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && (object)c.ownerObject != null ? c.ownerObject.name : objectName; }
            set { if (this is Component c && (object)c.ownerObject != null) c.ownerObject.name = value; else objectName = value; }
        }

        // The engine's null: a destroyed object equals null and converts to false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => (T)Engine.Instantiate(original, parent, instantiateInWorldSpace, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Engine.Instantiate(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Engine.Instantiate(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DestroyObject(Object obj) => Engine.Destroy(obj, 0f);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type).ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => CreateInstance<T>(typeof(T).Name, null);

        // Stand-in's way of loading an asset: named and its fields set (as deserialized) before OnEnable runs.
        public static T CreateInstance<T>(string name, Action<T> init) where T : ScriptableObject
        {
            var so = (T)Engine.CreateScript(typeof(T));
            so.name = name;
            init?.Invoke(so);
            Engine.FillSerializedDefaults(so);
            Engine.Call(so, "OnEnable");
            return so;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Engine.SceneData scene;
        internal bool live;
        bool active = true;
        /// <summary>
        /// Any string can be stored here. Unity's tag setter throws for a tag that is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.Register(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && ((object)transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.ownerObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Engine.CreateScript(type);
            Attach(c);
            Engine.FillSerializedDefaults(c);
            if (live && activeInHierarchy) Engine.Activate(this, c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => transform.Hierarchy().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            // This walks up the parents and returns the first match whether or not its game object
            // is active. Unity's GetComponentInParent() without includeInactive only returns
            // components on active game objects.
            for (var t = transform; (object)t != null; t = t.parentTransform)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value);

        public static GameObject Find(string name) => Engine.Find(name);

        /// <summary>
        /// An undefined tag just gives null in this stub, unlike Unity, which throws. A match also
        /// needs activeInHierarchy, as in Unity.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
            => Engine.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject ownerObject;
        public GameObject gameObject => ownerObject;
        public Transform transform => ownerObject.transform;

        public string tag
        {
            get { return ownerObject.tag; }
            set { ownerObject.tag = value; }
        }

        public T GetComponent<T>() => ownerObject.GetComponent<T>();
        public Component GetComponent(Type type) => ownerObject.GetComponent(type);
        public T[] GetComponents<T>() => ownerObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => ownerObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => ownerObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => ownerObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => ownerObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && (object)ownerObject != null && ownerObject.live && ownerObject.activeInHierarchy)
                    Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && (object)ownerObject != null && ownerObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.routine == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(c => ReferenceEquals(c.owner, this));
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 scale = Vector3.one;
        // eulerAngles read back as they were set: the angles and the rotation they were set for
        Vector3 eulerSet;
        Quaternion eulerSetFor;
        bool hasEulerSet;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Vector3 lossyScale => (object)parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale);

        public Vector3 position
        {
            get { return (object)parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = (object)parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get
            {
                var r = rotation;
                return hasEulerSet && r == eulerSetFor ? eulerSet : r.eulerAngles;
            }
            set
            {
                rotation = Quaternion.Euler(value);
                eulerSet = value;
                eulerSetFor = rotation;
                hasEulerSet = true;
            }
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            var worldRot = rotation;
            bool was = gameObject.activeInHierarchy;
            if ((object)parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if ((object)newParent != null) newParent.children.Add(this);
            // Only world position and rotation are restored here, and localScale is left
            // unchanged. Unity also adjusts localScale so that the world scale stays the same.
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRot;
            }
            Engine.ActiveChanged(gameObject, was);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if ((object)t == null) return null;
            }
            return t;
        }

        // This transform and all below it, parents first.
        internal IEnumerable<Transform> Hierarchy()
        {
            yield return this;
            foreach (var c in children.ToArray())
                foreach (var t in c.Hierarchy())
                    yield return t;
        }
    }

    public enum Space { World, Self }
}
