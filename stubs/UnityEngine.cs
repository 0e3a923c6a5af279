// Stand-in for the Unity engine (UnityEngine), not Unity itself: what the scripts in src/ call, and the few members the host needs to run them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        internal static List<GameObject> dead = new();
        public static implicit operator bool(Object o) => o != null && !o.destroyed;
        internal virtual Object Clone() => (Object)MemberwiseClone();
        public static T Instantiate<T>(T original) where T : Object => (T)original.Clone();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj) => dead.Add(obj);
        public static T FindObjectOfType<T>() => GameObject.all.Where(o => o.live).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class MissingReferenceException : Exception { }
    public class ScriptableObject : Object { }
    public class Sprite : Object { }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new();
        internal List<Component> components = new();
        public string tag;
        public Transform transform { get; }
        public GameObject gameObject => this;
        bool active = true;
        public bool activeSelf => destroyed ? throw new MissingReferenceException() : active;
        internal bool live => active && (transform.parent?.gameObject.live ?? true);

        public GameObject(string name = null)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            all.Add(this);
        }

        /// <summary>
        /// A tag that no object carries gives an empty array here, with no check that the tag is
        /// defined, unlike Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(o => o.live && o.tag == tag).ToArray();
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void SetActive(bool value)
        {
            if (value == active)
                return;
            if (!value)
                SendMessage("OnDisable");
            active = value;
            if (value)
                SendMessage("OnEnable");
        }

        /// <summary>
        /// Unlike Unity, a missing receiver is ignored here rather than logged as an error, and
        /// only behaviours that have already had Awake are reached.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().Where(b => b.awake).ToList())
                behaviour.Call(methodName, value);
        }

        /// <summary>
        /// Copies keep the original's name, unlike Unity, which appends (Clone).
        /// </summary>
        internal override Object Clone() => Copy(null);

        internal void Die()
        {
            SetActive(false);
            transform.children.ForEach(t => t.gameObject.Die());
            all.Remove(this);
            destroyed = true;
        }

        GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, active = active };
            (copy.transform.parent, copy.transform.position, copy.transform.rotation, copy.transform.localScale) = (parent, transform.position, transform.rotation, transform.localScale);
            foreach (var component in components)
            {
                var clone = (Component)component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            transform.children.ForEach(t => t.gameObject.Copy(copy.transform));
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = new(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; set; }
        public Vector3 forward => N.Vector3.Transform(N.Vector3.UnitZ, rotation);
        internal List<Transform> children => GameObject.all.Select(o => o.transform).Where(t => t.parent == this).ToList();
        public void Rotate(Vector3 eulers) => rotation = N.Quaternion.Multiply(rotation, Quaternion.Euler(eulers));
        /// <summary>
        /// Matches direct children by name only; Unity's Find also accepts a path such as a/b.
        /// </summary>
        public Transform Find(string name) => children.Find(t => t.gameObject.name == name);
    }

    public class MonoBehaviour : Component
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal bool awake, started;
        internal static List<(IEnumerator routine, float at)> routines = new();

        internal void Call(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, Any);
            if (gameObject.live)
                method?.Invoke(this, method.GetParameters().Length > 0 ? new[] { value } : null);
        }

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
        }

        /// <summary>
        /// Returns nothing, unlike Unity, which returns a Coroutine; any yield other than
        /// WaitForSeconds resumes on the next frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Resume(routine);
        public void StartCoroutine(string methodName) => Resume((IEnumerator)GetType().GetMethod(methodName, Any).Invoke(this, null));
    }

    public class WaitForSeconds(float seconds)
    {
        internal float seconds = seconds;
    }

    public static class Engine
    {
        static float fixedTime;

        public static void Reset()
        {
            GameObject.all.Clear();
            MonoBehaviour.routines.Clear();
            Time.time = fixedTime = 0;
        }

        public static void Run(int frames, float deltaTime = 0.02f)
        {
            for (var frame = 0; frame < frames; frame++)
            {
                // Awake, OnEnable and Start wait for the next Run frame, unlike Unity, which calls
                // Awake and OnEnable as soon as an active object gets the component.
                foreach (var behaviour in Live().Where(b => !b.awake))
                {
                    behaviour.awake = true;
                    behaviour.Call("Awake");
                    behaviour.Call("OnEnable");
                }
                foreach (var behaviour in Live().Where(b => !b.started))
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                Time.frameCount++;
                Time.time += deltaTime;
                for (Time.deltaTime = Time.fixedDeltaTime; fixedTime + Time.fixedDeltaTime <= Time.time; fixedTime += Time.fixedDeltaTime)
                    Send("FixedUpdate");
                Time.deltaTime = deltaTime;
                // There is no LateUpdate, unlike Unity; each frame runs FixedUpdate catch-up
                // steps, then Update, then due coroutines, then destruction.
                Send("Update");
                var due = MonoBehaviour.routines.FindAll(r => r.at < Time.time);
                MonoBehaviour.routines.RemoveAll(due.Contains);
                due.ForEach(r => MonoBehaviour.Resume(r.routine));
                Object.dead.ForEach(o => o.Die());
                Object.dead.Clear();
            }
        }

        static List<MonoBehaviour> Live() => GameObject.all.Where(o => o.live).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Send(string methodName)
        {
            foreach (var behaviour in Live().Where(b => b.started))
                behaviour.Call(methodName);
        }
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;
    }

    public record struct Vector3(float x, float y, float z = 0)
    {
        public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
        public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
        public static Vector3 operator *(Vector3 a, float d) => N.Vector3.Multiply(a, d);
        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a, b);
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) => Distance(current, target) <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / Distance(current, target));
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        N.Quaternion q;
        public static Quaternion identity => N.Quaternion.Identity;
        public static implicit operator N.Quaternion(Quaternion r) => r.q;
        public static implicit operator Quaternion(N.Quaternion q) => new Quaternion { q = q };
        public static Quaternion Euler(Vector3 euler) => N.Quaternion.CreateFromYawPitchRoll(euler.y * MathF.PI / 180, euler.x * MathF.PI / 180, euler.z * MathF.PI / 180);
        public static Quaternion LookRotation(Vector3 forward) => N.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(forward.x, forward.z), -MathF.Asin(forward.y / ((N.Vector3)forward).Length()), 0);
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => N.Quaternion.Slerp(a, b, Mathf.Clamp01(t));
    }

    public static class Random
    {
        static System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float time, deltaTime, fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public class AsyncOperation
    {
        int start = Time.frameCount;
        /// <summary>
        /// Unlike a real load, progress here rises 0.3 per frame from the frame the load began, so
        /// isDone comes four frames later.
        /// </summary>
        public float progress => Math.Min(1, (Time.frameCount - start) * 0.3f);
        public bool isDone => progress >= 1;
    }

    public class Collider : Component { }
    public class Rigidbody : Component { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Animator : Component
    {
        Dictionary<string, float> floats = new();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class SerializeField : Attribute { }
}
