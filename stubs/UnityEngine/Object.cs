// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour (life cycle, coroutines, SendMessage) and Transform. Unity itself is not rebuilt;
// this is only what the game's scripts call, run by the frame loop in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Clones a GameObject with its children and components (see GameObject.Clone).</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here; any other Object throws InvalidCastException,
            // while Unity's Instantiate also copies components and assets.
            return (T)(Object)((GameObject)(Object)original).Clone();
        }

        /// <summary>The first component of that type on an active object of the current scene.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Host.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool activeSelfValue = true;

        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>Reads as activeInHierarchy; setting it changes only this object.</summary>
        public bool active
        {
            get { return activeInHierarchy; }
            set { activeSelfValue = value; Host.Refresh(this); }
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in transform.SelfAndDescendants()) t.gameObject.activeSelfValue = state;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) Host.behaviours.Add((MonoBehaviour)c);
            Host.Refresh(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components) if (c is T) found.Add((T)(object)c);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>Components of active objects only, this one first.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            foreach (Transform t in transform.SelfAndDescendants())
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components) if (c is T) found.Add((T)(object)c);
            return found.ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag is accepted, and a tag that no active object carries gives null, unlike
            // Unity, which throws for a tag not defined in the project.
            foreach (GameObject go in Host.objects) if (go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }

        public void SendMessage(string methodName) { Send(methodName, null, false); }
        public void SendMessage(string methodName, object value) { Send(methodName, value, true); }

        void Send(string methodName, object value, bool hasValue)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = Host.FindMethod(c.GetType(), methodName, value, hasValue);
                if (m == null) continue;
                received = true;
                Host.Invoke(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>
        /// Copies the hierarchy: public and [SerializeField] fields are copied, references into the
        /// copied hierarchy point at the copy's parts, the rest comes from the constructor.
        /// </summary>
        internal GameObject Clone()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(this, null, map);
            copy.transform.localPosition = transform.position;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) Host.CopyFields(pair.Key, pair.Value, map);
            Host.Refresh(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            copy.activeSelfValue = false;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parentValue = parent;
            if (parent != null) parent.children.Add(copy.transform);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                if (cc is MonoBehaviour) Host.behaviours.Add((MonoBehaviour)cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToArray()) CloneTree(child.gameObject, copy.transform, map);
            copy.activeSelfValue = source.activeSelfValue;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; Host.Refresh(gameObject); }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal long order;
        internal double resumeAt;
        internal int frame;
        internal AsyncOperation waitFor;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        /// <summary>The value is passed only where the method takes a parameter.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Host.FindMethod(GetType(), methodName, value, value != null);
            if (m == null)
            {
                Debug.LogError("Coroutine " + methodName + " not found on " + GetType().Name);
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
            return Run(routine, methodName);
        }

        Coroutine Run(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine " + methodName + " couldn't be started: " + name + " is inactive");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = this;
            co.routine = routine;
            co.methodName = methodName;
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Host.Report(e); more = false; }
            if (!more) { coroutines.Remove(co); return; }
            object current = co.routine.Current;
            co.frame = Host.frame;
            co.order = Host.yields++;
            co.resumeAt = current is WaitForSeconds ? Time.timeAsDouble + ((WaitForSeconds)current).seconds : 0;
            co.waitFor = current as AsyncOperation;
        }

        public void StopCoroutine(string methodName) { coroutines.RemoveAll(c => c.methodName == methodName); }
        public void StopAllCoroutines() { coroutines.Clear(); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
            set
            {
                Vector3 world = position;
                if (parentValue != null) parentValue.children.Remove(this);
                parentValue = value;
                if (value != null) value.children.Add(this);
                position = world;
                Host.Refresh(gameObject);
            }
        }

        public Vector3 position
        {
            // The world position is the parent's position plus localPosition, leaving out the
            // parent's rotation and scale, which Unity applies: a child at local (1, 0, 0) under a
            // parent at (5, 0, 0) scaled by 2 is at (6, 0, 0) here and at (7, 0, 0) in Unity.
            get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }

        public Vector3 eulerAngles
        {
            // Angles are added axis by axis, which matches Unity's composed rotation only in
            // simple cases, such as when every rotation turns about the same one axis.
            get { return parentValue == null ? localEulerAngles : parentValue.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parentValue == null ? value : value - parentValue.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(localEulerAngles); }
            set { localEulerAngles = value.eulerAngles; }
        }

        /// <summary>
        /// This is internal here, so game scripts can't read it, while Unity's lossyScale is
        /// public.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal List<Transform> SelfAndDescendants()
        {
            List<Transform> all = new List<Transform>();
            all.Add(this);
            for (int i = 0; i < all.Count; i++) all.AddRange(all[i].children);
            return all;
        }
    }
}
