// Stands in for the Unity engine's built-in components, kept as plain values, and for its UI,
// event and Android bridge classes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string playing;
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        /// <summary>
        /// A trigger stays true here until it is set otherwise, while Unity resets a trigger once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void Play(string state) { playing = state; }
        public void Stop() { playing = null; }
    }

    public class Animation : Behaviour { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets isPlaying, which stays true until Stop and makes no sound; in Unity it
        /// turns false when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Camera : Behaviour { }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class RenderSettings
    {
        public static bool fog = true;
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        internal virtual float Radius { get { return 0; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Radius { get { return radius; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        internal override float Radius { get { return Math.Max(radius, height / 2); } }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 force;
        public void AddForce(Vector3 f) { force += f; }
    }

    public class Collision
    {
        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        /// <summary>
        /// Always zero here, while Unity reports the impulse the contact applied.
        /// </summary>
        public Vector3 impulse { get { return Vector3.zero; } }
        public Collision(Collider other) { collider = other; }
    }

    /// <summary>Each call is logged as "android: class.method(args)" and does nothing else; the
    /// activity answers getPackageName with Application.identifier.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected string class_name;
        object value;

        public AndroidJavaObject(string className, params object[] args) { class_name = className; }

        protected static void Log(string cls, string method, object[] args)
        {
            Debug.Log("android: " + cls + "." + method + "(" + string.Join(", ", args) + ")");
        }

        public void CallStatic(string method, params object[] args) { Log(class_name, method, args); }
        public void Dispose() { }

        public T Call<T>(string method, params object[] args)
        {
            Log(class_name, method, args);
            if (class_name == "currentActivity" && method == "getPackageName")
                return (T)(object)new AndroidJavaObject("java.lang.String") { value = Application.identifier };
            if (method == "toString" && value != null) return (T)(object)value.ToString();
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string field)
        {
            Log(class_name, field, new object[0]);
            if (class_name == "com.unity3d.player.UnityPlayer" && field == "currentActivity")
                return (T)(object)new AndroidJavaObject("currentActivity");
            return default(T);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { calls.ToList().ForEach(c => c()); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1;
        [SerializeField] float m_Value;
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        public string text;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
        public Vector2 spacing;
        public RectOffset padding = new RectOffset();
        public int constraintCount;
    }
}
