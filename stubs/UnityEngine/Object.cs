// Stand-in for Unity's Object, Component, Behaviour, MonoBehaviour and GameObject (a plain engine stand-in, not Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null and is false, as in Unity.
        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(b, null)) return !Alive(a);
            if (ReferenceEquals(a, null)) return !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        internal virtual void OnCloned() { }

        // Copies the whole hierarchy with its components; references inside the copy point at the copies.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                if (o is Component c && !(c is Transform)) Remap(c, map);
            }
            Engine.Instantiated(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.isActive = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent == null)
            {
                go.transform.localPosition = source.transform.position;
                go.transform.localRotation = source.transform.rotation;
            }
            else
            {
                go.transform.Attach(parent);
                go.transform.localPosition = source.transform.localPosition;
                go.transform.localRotation = source.transform.localRotation;
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                // MemberwiseClone copies every field, private and unserialized ones included,
                // where Unity copies only serialized fields into the clone.
                var k = (Component)c.MemberwiseClone();
                k.go = go;
                k.OnCloned();
                go.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in source.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                // Only fields holding an Object or an Object[] are pointed at the copies; a List
                // of objects keeps pointing at the originals, which Unity would remap.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        f.SetValue(c, mapped);
                    }
                    else if (v is Object[] items)
                    {
                        var copy = (Object[])items.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (!ReferenceEquals(copy[i], null) && map.TryGetValue(copy[i], out mapped)) copy[i] = mapped;
                        }
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (ReferenceEquals(obj, null)) return;
            if (t > 0f) Engine.AddTimer(null, null, t, -1f, () => Engine.DestroyNow(obj));
            else Engine.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (T c in Engine.All<T>()) return c;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return new List<T>(Engine.All<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }
        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour b && b.awoken && go.activeInHierarchy) Engine.EnabledChanged(b);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override void OnCloned() { awoken = false; started = false; }

        public void Invoke(string methodName, float time) { Engine.AddTimer(this, methodName, time, -1f, null); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddTimer(this, methodName, time, repeatRate, null); }
        public void CancelInvoke() { Engine.CancelTimers(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelTimers(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            return Engine.StartRoutine(this, (IEnumerator)Engine.Call(this, methodName, value), methodName);
        }
        public void StopCoroutine(string methodName) { Engine.StopRoutines(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isActive = true;
        readonly Transform ownTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform { go = this };
            components.Add(ownTransform);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public bool activeSelf { get { return isActive; } }
        public bool activeInHierarchy
        {
            get { return isActive && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) { Engine.SetActive(this, value); }
        public bool CompareTag(string t) { return tag == t; }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return null;
        }

        // Depth first through the active part of the hierarchy, as Unity does.
        public T GetComponentInChildren<T>() where T : Component
        {
            if (!activeInHierarchy) return null;
            T found = GetComponent<T>();
            foreach (Transform child in ownTransform.children)
            {
                if (found != null) break;
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { go = this };
            components.Add(c);
            if (c is MonoBehaviour b) Engine.Added(b);
            return c;
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && !c.destroyed) Engine.Call(b, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                // Only the exact name is compared, where Unity's Find also takes a path through
                // the hierarchy with '/'.
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }
    }

    public class Coroutine { }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
