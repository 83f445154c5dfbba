// Stand-in for Unity's physics, camera, input and navigation (not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        static int count;
        [NonSerialized] internal readonly int id = ++count;
        public bool isTrigger;
        public Vector3 center;
        internal abstract float Reach { get; }
        internal Vector3 worldCenter => transform.TransformPoint(center);
        internal abstract Vector3 Closest(Vector3 p);
        internal abstract bool Hit(Ray ray, out float distance);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Reach { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override Vector3 Closest(Vector3 p) => worldCenter + (p - worldCenter).normalized * Math.Min(Reach, Vector3.Distance(p, worldCenter));

        internal override bool Hit(Ray ray, out float distance)
        {
            var oc = ray.origin - worldCenter;
            float b = Vector3.Dot(oc, ray.direction), disc = b * b - (Vector3.Dot(oc, oc) - Reach * Reach);
            distance = disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
            return distance >= 0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override float Reach => Vector3.Scale(size, transform.lossyScale).magnitude / 2;

        internal override Vector3 Closest(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p) - center;
            return transform.TransformPoint(center + new Vector3(Mathf.Clamp(l.x, -size.x / 2, size.x / 2), Mathf.Clamp(l.y, -size.y / 2, size.y / 2), Mathf.Clamp(l.z, -size.z / 2, size.z / 2)));
        }

        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center, d = transform.InverseTransformVector(ray.direction);
            float near = float.MinValue, far = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9) { if (Math.Abs(os[i]) > hs[i]) { distance = -1; return false; } continue; }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near >= 0 && near <= far;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Engine.colliders)
                if (c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Hit(ray, out var d) && d <= maxDistance)
                    hits.Add(new RaycastHit { point = ray.origin + ray.direction * d, distance = d, collider = c });
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hit = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        static bool Overlap(Collider a, Vector3 ca, float ra, Collider b, Vector3 cb, float rb)
        {
            if (a is SphereCollider) return b is SphereCollider ? Vector3.Distance(ca, cb) <= ra + rb : Vector3.Distance(b.Closest(ca), ca) <= ra;
            // Two box colliders never overlap here, unlike Unity, where a box against a box fires
            // triggers too.
            return b is SphereCollider && Overlap(b, cb, rb, a, ca, ra);
        }

        static void Send(Collider to, Collider other, string message)
        {
            foreach (var c in to.gameObject.components.ToArray())
                if (c.awoken) Engine.Call(c, message, other);
        }

        /// One fixed step of triggers: pairs are swept along x, and each new or ended overlap is sent to both sides.
        internal static void Step()
        {
            var list = Engine.colliders.Where(c => c.isActiveAndEnabled).Select(c => (c, at: c.worldCenter, r: c.Reach)).OrderBy(e => e.at.x - e.r).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < list.Length; i++)
                for (int j = i + 1; j < list.Length && list[j].at.x - list[j].r <= list[i].at.x + list[i].r; j++)
                {
                    var (a, ca, ra) = list[i];
                    var (b, cb, rb) = list[j];
                    // Any pair with one trigger side counts here, while Unity also needs a
                    // Rigidbody on one of the two.
                    if ((a.isTrigger || b.isTrigger) && Overlap(a, ca, ra, b, cb, rb)) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            foreach (var p in now.Where(p => !touching.Contains(p)).ToArray())
            {
                Send(p.Item1, p.Item2, "OnTriggerEnter");
                Send(p.Item2, p.Item1, "OnTriggerEnter");
            }
            foreach (var p in touching.Where(p => !now.Contains(p) && p.Item1.isActiveAndEnabled && p.Item2.isActiveAndEnabled).ToArray())
            {
                Send(p.Item1, p.Item2, "OnTriggerExit");
                Send(p.Item2, p.Item1, "OnTriggerExit");
            }
            touching = now;
        }
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> enabledCameras = new List<Camera>();
        public float fieldOfView = 60;
        public static Camera main => enabledCameras.FirstOrDefault(c => c && c.gameObject.tag == "MainCamera");
        void OnEnable() => enabledCameras.Add(this);
        void OnDisable() => enabledCameras.Remove(this);
        float tan => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float aspect => Screen.width / (float)Screen.height;

        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position,
            transform.rotation * new Vector3((p.x / Screen.width * 2 - 1) * tan * aspect, (p.y / Screen.height * 2 - 1) * tan, 1));

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((c.x / (c.z * tan * aspect) + 1) / 2 * Screen.width, (c.y / (c.z * tan) + 1) / 2 * Screen.height, c.z);
        }
    }

    public enum KeyCode { Space, Alpha1, Alpha2, Alpha3, Alpha4, DownArrow }

    public struct Touch { public Vector2 position; }

    /// Input holds what the example's commands set; Down and Up last one frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        static readonly bool[] held = new bool[2], down = new bool[2], up = new bool[2];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touches = new Touch[0];
        static bool released;

        public static int touchCount => touches.Length;
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// An axis that was never set gives 0 here, unlike Unity, which throws for an axis not set
        /// up in the input manager.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static Touch GetTouch(int index) => touches[index];

        public static void SetButton(int button, bool pressed)
        {
            if (held[button] == pressed) return;
            held[button] = pressed;
            (pressed ? down : up)[button] = true;
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed) keys.Remove(key);
            else if (keys.Add(key)) keysDown.Add(key);
        }

        public static void SetAxis(string name, float value) => axes[name] = value;

        /// Fingers down (the first one also moves the pointer, the two hold buttons 0 and 1, as on a phone); none lifts them.
        public static void SetTouches(params Vector2[] fingers)
        {
            released = fingers.Length == 0;
            if (!released) { touches = fingers.Select(p => new Touch { position = p }).ToArray(); mousePosition = fingers[0]; }
            SetButton(0, !released);
            SetButton(1, !released);
        }

        internal static void EndFrame()
        {
            Array.Clear(down, 0, 2);
            Array.Clear(up, 0, 2);
            keysDown.Clear();
            if (released) touches = new Touch[0];
            released = false;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        bool stopped, hasPath;
        Vector3 target;
        public Vector3 destination { get => target; set { target = value; hasPath = true; } }
        public void Stop() => stopped = true;
        public void Resume() => stopped = false;
        void OnDisable() => hasPath = false;

        void Update()
        {
            // Moves straight at the target at full speed, through anything in between, while
            // Unity's agent follows a navmesh path with acceleration and turning.
            if (!stopped && hasPath) transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }

    public class NavMeshObstacle : Behaviour { }
}
