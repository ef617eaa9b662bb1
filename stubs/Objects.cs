// Stand-in for the Unity engine, not the engine: objects, components, transforms, the player loop,
// coroutines, time, input, logging and scenes, with only the members that this project calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;

        public string name { get; set; }

        /// <summary>
        /// A component leaves its GameObject; a GameObject and its children leave the scene.
        /// </summary>
        public static void Destroy(Object _obj)
        {
            if (_obj == null)
            {
                return;
            }
            // Unity delays Destroy until late in the frame and sends OnDestroy. Here the object,
            // its children and its components compare equal to null at once, and no message is
            // sent.
            if (_obj is GameObject _go)
            {
                foreach (Transform _child in _go.transform.m_children.ToArray())
                {
                    Destroy(_child.gameObject);
                }
                _go.transform.parent = null;
                _go.m_components.ForEach(_c => _c.m_destroyed = true);
                Engine.s_objects.Remove(_go);
            }
            else if (_obj is Component _component)
            {
                _component.gameObject.m_components.Remove(_component);
            }
            _obj.m_destroyed = true;
        }

        // A destroyed Object compares equal to null, as in the engine.
        public static bool operator ==(Object _a, Object _b)
        {
            bool _aNull = _a is null || _a.m_destroyed;
            bool _bNull = _b is null || _b.m_destroyed;
            return (_aNull || _bNull) ? _aNull == _bNull : ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b) => !(_a == _b);

        public override bool Equals(object _other) => base.Equals(_other);

        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        private bool m_active = true;

        /// <summary>
        /// Joins the active scene.
        /// </summary>
        public GameObject(string _name)
        {
            name = _name;
            transform = AddComponent<Transform>();
            Engine.s_objects.Add(this);
        }

        public Transform transform { get; }
        /// <summary>
        /// Any string is kept here, while Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only sets a flag, while Unity also sends OnEnable or OnDisable to the object's
        /// behaviours when their active state changes.
        /// </summary>
        public void SetActive(bool _value) => m_active = _value;

        public T AddComponent<T>() where T : Component, new()
        {
            T _component = new T { gameObject = this };
            m_components.Add(_component);
            // Awake is sent here even to an inactive object, and OnEnable is never sent. Unity
            // calls Awake only once the GameObject is active and follows it with OnEnable.
            Engine.Send(_component, "Awake");
            return _component;
        }

        public T GetComponent<T>() where T : Component => m_components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_started;

        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator _routine) => Engine.StartCoroutine(this, _routine);
    }

    public class SerializeField : System.Attribute
    {
    }

    public class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float _seconds) => m_seconds = _seconds;
    }

    /// <summary>
    /// World position and rotation go through the parents; scale is local only.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        private Transform m_parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Setting it keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get => m_parent;
            set
            {
                Vector3 _position = position;
                Quaternion _rotation = rotation;
                m_parent?.m_children.Remove(this);
                m_parent = value;
                m_parent?.m_children.Add(this);
                position = _position;
                rotation = _rotation;
            }
        }

        public Vector3 position
        {
            get => m_parent is null ? localPosition : m_parent.position + m_parent.rotation * localPosition;
            set => localPosition = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
        }

        public Quaternion rotation
        {
            get => m_parent is null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        public Transform GetChild(int _index) => m_children[_index];
    }

    /// <summary>
    /// The stand-in's player loop, which the host program drives in place of the engine.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Routine> s_routines = new List<Routine>();
        private static int s_frame;

        /// <summary>
        /// How many coroutines are still running.
        /// </summary>
        public static int Coroutines => s_routines.Count;

        /// <summary>
        /// One frame: Start where due, Update, the coroutines, LateUpdate; then the input is released.
        /// </summary>
        public static void Frame(float _deltaTime)
        {
            s_frame++;
            Time.deltaTime = _deltaTime;
            Time.time += _deltaTime;
            foreach (Behaviour _b in Behaviours().Where(_b => !_b.m_started))
            {
                if (Live(_b))
                {
                    _b.m_started = true;
                    Send(_b, "Start");
                }
            }
            Call("Update");
            foreach (Routine _r in s_routines.ToArray())
            {
                if (_r.m_owner != null && s_frame >= _r.m_frame && Time.time >= _r.m_time && !Step(_r))
                {
                    s_routines.Remove(_r);
                }
            }
            // A routine is dropped only when its owner is destroyed, while Unity also stops a
            // behaviour's coroutines when its GameObject is deactivated.
            s_routines.RemoveAll(_r => _r.m_owner == null);
            Call("LateUpdate");
            Input.Clear();
        }

        /// <summary>
        /// The scene view's pass: every OnDrawGizmos of the active objects.
        /// </summary>
        public static void DrawGizmos()
        {
            foreach (Behaviour _b in Behaviours().Where(_b => _b.gameObject.activeInHierarchy))
            {
                Gizmos.color = Color.white;
                Send(_b, "OnDrawGizmos");
            }
        }

        internal static void StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            Routine _r = new Routine { m_owner = _owner, m_routine = _routine };
            if (Step(_r))
            {
                s_routines.Add(_r);
            }
        }

        internal static void Unload()
        {
            s_objects.ToList().ForEach(Object.Destroy);
        }

        /// <summary>
        /// Calls a message such as Update by name, private or not, as the engine does.
        /// </summary>
        internal static void Send(Component _target, string _message)
        {
            MethodInfo _method = _target.GetType().GetMethod(_message,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                _method?.Invoke(_target, null);
            }
            catch (TargetInvocationException _e)
            {
                ExceptionDispatchInfo.Capture(_e.InnerException).Throw();
            }
        }

        private static Behaviour[] Behaviours() => s_objects.SelectMany(_go => _go.m_components).OfType<Behaviour>().ToArray();

        private static bool Live(Behaviour _b) => _b != null && _b.enabled && _b.gameObject.activeInHierarchy;

        private static void Call(string _message)
        {
            foreach (Behaviour _b in Behaviours().Where(_b => _b.m_started))
            {
                if (Live(_b))
                {
                    Send(_b, _message);
                }
            }
        }

        // Runs a coroutine to its next yield: null resumes it next frame, WaitForSeconds once the
        // time has passed.
        private static bool Step(Routine _r)
        {
            if (!_r.m_routine.MoveNext())
            {
                return false;
            }
            _r.m_frame = s_frame + 1;
            _r.m_time = _r.m_routine.Current is WaitForSeconds _wait ? Time.time + _wait.m_seconds : 0;
            return true;
        }

        private class Routine
        {
            public MonoBehaviour m_owner;
            public IEnumerator m_routine;
            public int m_frame;
            public float m_time;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Q, Space
    }

    /// <summary>
    /// The keyboard's stand-in: what the host sets is held or pressed for the next frame only.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

        public static void SetAxis(string _axis, float _value) => s_axes[_axis] = _value;

        public static void Press(KeyCode _key) => s_keys.Add(_key);

        /// <summary>
        /// This returns the axis exactly as set, and 0 after the frame's Clear. Unity's keyboard
        /// axes move toward the key's value over several frames.
        /// </summary>
        public static float GetAxis(string _axis) => s_axes.TryGetValue(_axis, out float _value) ? _value : 0;

        public static bool GetKeyDown(KeyCode _key) => s_keys.Contains(_key);

        internal static void Clear()
        {
            s_axes.Clear();
            s_keys.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object _message) => System.Console.WriteLine(_message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>
    /// Scenes are not written, so a loaded scene starts empty.
    /// </summary>
    public static class SceneManager
    {
        private static string s_active = "";

        public static void LoadScene(string _name)
        {
            // Here every object is destroyed and the name changes before this returns, and the new
            // scene holds no objects. Unity completes LoadScene in the next frame.
            Engine.Unload();
            s_active = _name;
        }

        public static Scene GetActiveScene() => new Scene { name = s_active };
    }
}
