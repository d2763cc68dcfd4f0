// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and scripts.
// Plain and deterministic; only the members that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return o is not null && !o.destroyed; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj is not null) Player.ScheduleDestroy(obj, t); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be the original: a component fails this cast. Unity's
            // Instantiate of a component instead copies its game object and returns the copied
            // component.
            var copy = ((GameObject)original).Clone(null, new Dictionary<Object, Object>());
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.name = original.name + "(Clone)";
            Player.Enter(copy);
            return copy;
        }

        internal Object CopyFields() { return (Object)MemberwiseClone(); }

        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = AddComponent<Transform>();
            if (inScene) Player.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            if (inScene) Player.Awaken(c);
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in components) if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            var found = new List<Component>();
            foreach (var go in transform.Hierarchy())
                foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            return found.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            // A method that no script has is skipped silently here. Unity's SendMessage with its
            // default options logs an error when nobody receives the message.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour b) Player.Call(b, methodName, value);
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Player.objects) if (go && go.name == name) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object carries gives an empty array, with no check that the tag is
            // defined. Unity throws for a tag missing from its tag list.
            return Player.objects.FindAll(go => go && go.tag == tag).ToArray();
        }

        // A copy of this object and its children, fields copied, references inside the copied tree pointed at the copies.
        internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, false) { tag = tag };
            copy.components.Clear();
            map[this] = copy;
            foreach (var c in components)
            {
                // Every field is copied, non-serialized ones too, where Unity copies only
                // serialized data. Remap fixes only fields typed as an Object, not lists or arrays
                // of them.
                var cc = (Component)c.CopyFields();
                cc.gameObject = copy;
                cc.Copied();
                copy.components.Add(cc);
                map[c] = cc;
            }
            copy.transform = (Transform)map[transform];
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = parent;
            foreach (var child in transform.children) copy.transform.children.Add(child.gameObject.Clone(copy.transform, map).transform);
            if (parent == null)
                foreach (var o in map.Values)
                    if (o is Component c) Remap(c, map);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object v && map.TryGetValue(v, out var to))
                        f.SetValue(c, to);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName, null); }

        // Called on a copy made by Instantiate, to give it state of its own.
        internal virtual void Copied() { }

        public override string ToString() { return gameObject.name + " (" + GetType().Name + ")"; }
    }

    public class Transform : Component
    {
        /// <summary>
        /// Position and rotation are stored per object, so a child doesn't move or turn with its
        /// parent, unlike in Unity. localRotation below is this same world value.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;

        public Quaternion localRotation { get { return rotation; } set { rotation = value; } }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform = value;
                value.children.Add(this);
                if (!value.gameObject.inScene && gameObject.inScene)
                {
                    gameObject.inScene = false;
                    Player.objects.Remove(gameObject);
                }
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return gameObject;
            foreach (var child in children)
                foreach (var go in child.Hierarchy()) yield return go;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal double resumeAt;
        internal int yieldedFrame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditModeAttribute : Attribute { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Player.coroutines.Add(c);
            Player.Resume(c);
            return c;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Player.invokes.Add(new Player.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }
    }
}
