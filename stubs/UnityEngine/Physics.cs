// Stand-in of the Unity engine: physics and navigation data holders. Rays hit the enabled colliders' bounds, colliders
// whose bounds start to overlap get their trigger contact, and the navigation mesh is a flat ground at height 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin
        {
            get => m_Origin;
            set => m_Origin = value;
        }

        public Vector3 direction
        {
            get => m_Direction;
            set => m_Direction = value.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;

        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            m_Normal = Vector3.Normalize(Vector3.Cross(b - a, c - a));
            m_Distance = -Vector3.Dot(m_Normal, a);
        }

        public Vector3 normal
        {
            get => m_Normal;
            set => m_Normal = value;
        }

        public bool GetSide(Vector3 point) => Vector3.Dot(m_Normal, point) + m_Distance > 0f;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);

        // The nearest enabled collider of the active objects that the ray enters within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Component c in EngineHost.ActiveComponents(typeof(Collider)))
            {
                if (((Collider)c).Raycast(ray, out RaycastHit hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        // Once a frame after FixedUpdate: each enabled trigger collider whose bounds have started to overlap another
        // enabled collider's sends OnTriggerEnter to both objects, with the other collider.
        internal static void Contacts()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Component c in EngineHost.ActiveComponents(typeof(Collider)))
                if (((Collider)c).enabled) colliders.Add((Collider)c);
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((!a.isTrigger && !b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
                    touching.Add((a, b));
                    if (s_Touching.Contains((a, b))) continue;
                    a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                }
            }
            s_Touching.Clear();
            s_Touching.UnionWith(touching);
        }

        internal static void Reset() => s_Touching.Clear();
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        // A ray that starts inside the bounds does not hit them, as in the engine.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || !bounds.IntersectRay(ray, out float distance) || distance < 0f || distance > maxDistance)
                return false;
            hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, distance = distance, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), new Vector3(size.x * System.Math.Abs(s.x), size.y * System.Math.Abs(s.y), size.z * System.Math.Abs(s.z)));
            }
        }
    }

    public class CharacterController : Collider
    {
    }

    public enum RigidbodyConstraints
    {
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints { get; set; }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The ground is flat at height 0: the nearest point is straight below or above, within maxDistance.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) };
            return Mathf.Abs(sourcePosition.y) <= maxDistance;
        }
    }

    public class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];

        public Vector3[] corners => m_Corners;
    }

    // Keeps the destination and settings; with no NavMesh to follow, the agent walks straight to its destination.
    public class NavMeshAgent : Behaviour
    {
        internal Vector3 m_Destination;
        internal bool m_HasPath;
        internal bool m_Stopped;

        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public float baseOffset { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;

        public Vector3 destination
        {
            get => m_Destination;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public bool hasPath => m_HasPath;
        public bool pathPending => false;
        public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (m_HasPath) p.m_Corners = new[] { transform.position, m_Destination };
                return p;
            }
        }

        public void ResetPath() => m_HasPath = false;

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }

        public void Move(Vector3 offset) => transform.position += offset;

        public void Stop(bool stopUpdates) => m_Stopped = true;
        public void Resume() => m_Stopped = false;

        // Moves each enabled agent of the scene that has a path toward its destination at its speed, up to its
        // stopping distance; the frame runs this after the scripts' Update, as the engine moves its agents.
        internal static void WalkAll(float deltaTime)
        {
            foreach (Component c in EngineHost.ActiveComponents(typeof(NavMeshAgent)))
            {
                NavMeshAgent agent = (NavMeshAgent)c;
                if (!agent.enabled || !agent.m_HasPath || agent.m_Stopped) continue;
                Vector3 way = agent.m_Destination - agent.transform.position;
                float left = way.magnitude - agent.stoppingDistance;
                if (left <= 0f) continue;
                agent.transform.position += way.normalized * Mathf.Min(left, agent.speed * deltaTime);
            }
        }
    }
}
