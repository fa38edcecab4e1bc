// Stands in for the Unity engine: objects, game objects, components, transforms and the
// engine's serializer, with only what the game scripts, the host and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int next_id;
        readonly int id = ++next_id;
        internal bool destroyed;
        string object_name;

        public virtual string name { get { return object_name; } set { object_name = value; } }
        public int GetInstanceID() { return id; }

        static bool Gone(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Gone(o); }
        public override bool Equals(object o) { return o == null ? Gone(this) : ReferenceEquals(this, o); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>Clones the whole hierarchy; references inside it point to the clones.</summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.hold++;
            GameObject copy = Clone(source, map);
            foreach (var pair in map)
                if (pair.Key is Component)
                    Serializer.CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            Engine.hold--;
            Engine.Refresh(copy);
            return map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.active_self = source.activeSelf;
            map[source] = copy;
            foreach (Component c in source.components)
                map[c] = c is Transform && copy.transform.GetType() == c.GetType() ? copy.transform : copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        public static void Destroy(Object obj) { if (obj) Engine.doomed.Add(obj); }
        public static void DontDestroyOnLoad(Object obj) { (obj as GameObject ?? ((Component)obj).gameObject).transform.Root().gameObject.keep = true; }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        /// <summary>Active objects only; the array has the asked element type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.all.Where(g => g.activeInHierarchy)
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.components.Where(type.IsInstanceOfType).ToArray()).ToArray();
            var result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep;
        internal bool active_self = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Engine.all.Add(this);
            Attach(new Transform());
            foreach (Type t in types)
                AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active_self; } }
        public bool activeInHierarchy { get { return active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active_self == value) return;
            active_self = value;
            Engine.Refresh(this);
        }

        Component Attach(Component c)
        {
            c.go = this;
            if (c is Transform t && components.Count > 0)
            {
                Transform old = transform;
                t.children = old.children;
                t.children.ForEach(x => x.parent_t = t);
                t.parent_t = old.parent_t;
                if (t.parent_t != null) t.parent_t.children[t.parent_t.children.IndexOf(old)] = t;
                t.localPosition = old.localPosition;
                components[0] = t;
            }
            else components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Serializer.Fill(c, 0);
            Attach(c);
            Engine.Refresh(this, false);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.Tree().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }
        public bool CompareTag(string t) { return tag == t; }

        /// <summary>A name with '/' is a path from a root object. Active objects only.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject g in Engine.all)
            {
                if (g.name != parts[0] || (parts.Length > 1 && g.transform.parent != null)) continue;
                Transform t = parts.Length > 1 ? g.transform.Find(name.Substring(parts[0].Length + 1)) : g.transform;
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

        /// <summary>Calls the method on every script of this object; a text value is converted to the parameter's type.</summary>
        public void SendMessage(string method, object value = null)
        {
            // A script without the method is passed over silently here, since Send returns null,
            // whereas Unity's SendMessage, with its default RequireReceiver option, logs an error
            // when no component on the object takes the message.
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                mb.Send(method, value == null ? new object[0] : new[] { value });
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string t) { return go.CompareTag(t); }
        public void SendMessage(string method, object value = null) { go.SendMessage(method, value); }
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
                if (this is MonoBehaviour) Engine.Refresh(go, false);
            }
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal int frame;
        internal double time;
        internal object wait;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, on_enabled;
        internal List<Coroutine> routines = new List<Coroutine>();
        internal List<Coroutine> invokes = new List<Coroutine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>
        /// Sends an engine message; an exception is logged, as the engine does, and so is an argument
        /// that can't be given: text not convertible to the parameter's type, or none for a value type.
        /// </summary>
        internal object Send(string name, params object[] args)
        {
            MethodInfo m = Method(GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                if (ps.Length == 1 && args.Length == 1 && args[0] is string s && ps[0].ParameterType != typeof(string))
                    args = new[] { Convert.ChangeType(s, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
                if (ps.Length == 1 && args.Length == 0)
                    args = new[] { ps[0].HasDefaultValue || ps[0].ParameterType.IsValueType ? ps[0].DefaultValue : null };
                return m.Invoke(this, ps.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                Debug.LogError("Failed to call function " + name + " of class " + GetType().Name + ": " + e.Message);
                return null;
            }
        }

        public Coroutine StartCoroutine(string method) { return Start((IEnumerator)Method(GetType(), method).Invoke(this, null), method); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }

        Coroutine Start(IEnumerator routine, string method)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, method = method };
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { Debug.LogException(e); c.done = true; return; }
            object y = c.routine.Current;
            c.frame = Engine.frame + 1;
            c.time = y is WaitForSeconds w ? Engine.now + w.seconds : 0;
            // Only a WaitForSeconds, an AsyncOperation or a WWW holds the routine past the next
            // frame. A yielded Coroutine resumes on the next frame here, whereas Unity waits until
            // that coroutine has finished.
            c.wait = y is AsyncOperation || y is WWW ? y : null;
        }

        internal static bool Due(Coroutine c)
        {
            return !c.done && Engine.frame >= c.frame && Engine.now >= c.time - 1e-9
                && !(c.wait is AsyncOperation op && !op.isDone) && !(c.wait is WWW www && !www.isDone);
        }

        public void StopCoroutine(string method) { routines.ForEach(c => c.done |= c.method == method); }
        public void StopCoroutine(IEnumerator routine) { routines.ForEach(c => c.done |= c.routine == routine); }
        public void StopAllCoroutines() { routines.ForEach(c => c.done = true); }

        public void Invoke(string method, float time) { InvokeRepeating(method, time, 0); }
        public void InvokeRepeating(string method, float time, float repeatRate)
        {
            invokes.Add(new Coroutine { method = method, time = Engine.now + time, wait = repeatRate });
        }
        public void CancelInvoke() { invokes.ForEach(c => c.done = true); }
        public void CancelInvoke(string method) { invokes.ForEach(c => c.done |= c.method == method); }

        internal void RunInvokes()
        {
            foreach (Coroutine c in invokes.ToArray())
            {
                if (c.done || Engine.now < c.time - 1e-9) continue;
                float rate = (float)c.wait;
                if (rate > 0) c.time += rate; else c.done = true;
                if (Method(GetType(), c.method) == null)
                    Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + c.method + " couldn't be called.");
                else Send(c.method);
            }
            invokes.RemoveAll(c => c.done);
        }
    }

    public class Transform : Component
    {
        internal Transform parent_t;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Parent scale plays no part in this stub. Position and rotation compose only the
            // parents' translations and rotations, whereas Unity's world position also applies
            // each parent's localScale. SetParent likewise leaves localScale as it is, where Unity
            // changes it to keep the world scale.
            get { return parent_t == null ? localPosition : parent_t.position + parent_t.rotation * localPosition; }
            set { localPosition = parent_t == null ? value : Quaternion.Inverse(parent_t.rotation) * (value - parent_t.position); }
        }
        public Quaternion rotation
        {
            get { return parent_t == null ? localRotation : parent_t.rotation * localRotation; }
            set { localRotation = parent_t == null ? value : Quaternion.Inverse(parent_t.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Transform parent { get { return parent_t; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parent_t != null) parent_t.children.Remove(this);
            parent_t = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            Engine.Refresh(gameObject);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        /// <summary>
        /// A root object gives 0 here, and SetSiblingIndex leaves it in place. In Unity, root
        /// objects have an order among the scene's roots that both calls read and change.
        /// </summary>
        public int GetSiblingIndex() { return parent_t == null ? 0 : parent_t.children.IndexOf(this); }
        public void SetSiblingIndex(int i)
        {
            if (parent_t == null) return;
            parent_t.children.Remove(this);
            parent_t.children.Insert(Math.Min(i, parent_t.children.Count), this);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(Vector3 v) { position += rotation * v; }
        public void Translate(float x, float y, float z, Transform relativeTo)
        {
            position += (relativeTo != null ? relativeTo.rotation : Quaternion.identity) * new Vector3(x, y, z);
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 point)
        {
            Vector3 d = point - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
        }

        internal Transform Root() { return parent_t == null ? this : parent_t.Root(); }
        internal IEnumerable<Transform> Tree() { return new[] { this }.Concat(children.ToArray().SelectMany(c => c.Tree())); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    /// <summary>Fills and copies the fields the engine's serializer would: public or [SerializeField] ones.</summary>
    static class Serializer
    {
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic && !f.IsNotSerialized && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField)))
                        yield return f;
        }

        static bool Plain(Type t)
        {
            return t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(Type.EmptyTypes) != null;
        }

        internal static void Fill(object obj, int depth)
        {
            // Plain classes nested deeper than this stay null here, whereas Unity's serializer
            // goes on to a depth limit of ten.
            if (depth > 5) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(obj) != null) continue;
                if (t == typeof(string)) f.SetValue(obj, "");
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (Plain(t)) { object v = Activator.CreateInstance(t); Fill(v, depth + 1); f.SetValue(obj, v); }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in list) r.Add(Copy(x, map));
                return r;
            }
            if (!Plain(v.GetType())) return v;
            object copy = Activator.CreateInstance(v.GetType());
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
