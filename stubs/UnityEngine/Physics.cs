// Stand-in for the game engine's 3D physics: rigidbodies with queued forces, jointed ragdoll parts
// carried by their top body, axis-aligned box colliders, push-out with friction, collision and
// trigger messages, layer ignoring, raycasts and separate physics scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        [SerializeField] Vector3 m_Velocity, m_AngularVelocity;
        [NonSerialized] List<(Vector3 value, ForceMode mode, bool torque)> forces = new List<(Vector3, ForceMode, bool)>();

        /// <summary>The highest Rigidbody above this one, or itself: a jointed part moves with it.</summary>
        internal Rigidbody Top
        {
            get
            {
                Rigidbody top = this;
                for (var t = transform.parent; t != null; t = t.parent)
                    top = t.gameObject.GetComponent<Rigidbody>() ?? top;
                return top;
            }
        }

        internal bool IsMoving => !Top.isKinematic;

        /// <summary>
        /// Every jointed part reads and writes its top body's velocity here, while in Unity each
        /// Rigidbody has a velocity of its own.
        /// </summary>
        public Vector3 velocity { get => Top.m_Velocity; set => Top.m_Velocity = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => Top.forces.Add((force, mode, false));
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => Top.forces.Add((torque, mode, true));

        internal void Integrate(float dt)
        {
            if (isKinematic)
            {
                forces.Clear();
                return;
            }
            foreach (var (value, mode, torque) in forces)
            {
                Vector3 dv = mode == ForceMode.Impulse ? value / mass : mode == ForceMode.VelocityChange ? value
                    : mode == ForceMode.Acceleration ? value * dt : value * dt / mass;
                if (torque)
                    m_AngularVelocity += dv;
                else
                    m_Velocity += dv;
            }
            forces.Clear();
            // Gravity always applies to a non-kinematic body here, whereas Unity skips it when
            // useGravity is false, and this stub has no such field.
            m_Velocity += Physics.gravity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) m_Velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) m_Velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) m_Velocity.z = 0;
            // Angular velocity is cleared only when all three rotation axes are frozen, while
            // Unity freezes each rotation axis separately.
            if ((constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation)
                m_AngularVelocity = Vector3.zero;
            transform.position += m_Velocity * dt;
            if (m_AngularVelocity.sqrMagnitude > 0)
                transform.rotation = Quaternion.AngleAxis(m_AngularVelocity.magnitude * dt * Mathf.Rad2Deg, m_AngularVelocity) * transform.rotation;
        }

        /// <summary>Moves the body out of a solid on the axis of least overlap, removing velocity into it, with friction.</summary>
        internal void PushOut(Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center;
            int axis = -1;
            float least = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float overlap = a.extents[i] + b.extents[i] - Mathf.Abs(d[i]);
                if (overlap <= 0)
                    return;
                if (overlap < least)
                {
                    least = overlap;
                    axis = i;
                }
            }
            var n = Vector3.zero;
            n[axis] = d[axis] >= 0 ? 1 : -1;
            transform.position += n * least;
            float vn = Vector3.Dot(m_Velocity, n);
            if (vn >= 0)
                return;
            Vector3 slide = m_Velocity - n * vn;
            float drop = Physics.friction * -vn, speed = slide.magnitude;
            m_Velocity = speed <= drop ? Vector3.zero : slide * (1 - drop / speed);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal virtual Vector3 Size => Vector3.zero;

        /// <summary>The nearest Rigidbody on this object or above it.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(Size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Size => size;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// A sphere is tested as a cube of side twice the radius, and a capsule as a box, unlike
        /// Unity, which uses their true round shapes.
        /// </summary>
        internal override Vector3 Size => Vector3.one * radius * 2;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public int direction = 1;

        internal override Vector3 Size
        {
            get
            {
                var s = Vector3.one * radius * 2;
                s[direction] = Mathf.Max(height, radius * 2);
                return s;
            }
        }
    }

    public class Collision
    {
        /// <summary>
        /// Only the other collider is given here, while Unity's Collision also carries contact
        /// points, relative velocity, and the other rigidbody and game object.
        /// </summary>
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    public struct PhysicsScene
    {
        internal SceneData scene;
        internal PhysicsScene(SceneData scene) { this.scene = scene; }
        public bool IsValid() => scene != null && scene.loaded;

        /// <summary>Steps this scene alone, with its messages.</summary>
        public bool Simulate(float step)
        {
            if (!IsValid())
                return false;
            Physics.Step(scene, step);
            return true;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Fixed and read-only here, whereas Unity's Physics2D.gravity can also be set.
        /// </summary>
        public static Vector2 gravity => new Vector2(0, -9.81f);
    }

    public static class Physics
    {
        public static bool autoSimulation = true;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal const float friction = 0.6f;
        const float contactSlop = 0.01f;
        static bool[,] ignored = new bool[32, 32];

        internal static void Reset()
        {
            autoSimulation = true;
            ignored = new bool[32, 32];
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) => ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out _, maxDistance, layerMask);

        /// <summary>The nearest hit among the active scene's enabled colliders on the mask, skipping those holding the origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            Vector3 dir = direction.normalized;
            foreach (var c in Colliders(EngineHost.activeScene).Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds b = c.bounds;
                if (b.Contains(origin))
                    continue;
                float near = 0, far = found ? hitInfo.distance : maxDistance;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Mathf.Abs(dir[i]) < 1e-8f)
                    {
                        miss = origin[i] < b.min[i] || origin[i] > b.max[i];
                        continue;
                    }
                    float t1 = (b.min[i] - origin[i]) / dir[i], t2 = (b.max[i] - origin[i]) / dir[i];
                    if (t1 > t2)
                        (t1, t2) = (t2, t1);
                    near = Mathf.Max(near, t1);
                    far = Mathf.Min(far, t2);
                    miss = near > far;
                }
                if (miss)
                    continue;
                found = true;
                hitInfo = new RaycastHit { point = origin + dir * near, distance = near };
            }
            return found;
        }

        static List<Collider> Colliders(SceneData scene) =>
            EngineHost.allObjects.Where(go => go.sceneData == scene && go.IsLive && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        static bool Overlap(Bounds a, Bounds b, float slop)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(a.center[i] - b.center[i]) > a.extents[i] + b.extents[i] + slop)
                    return false;
            }
            return true;
        }

        static bool IsSolid(Collider c) => !c.isTrigger && (c.attachedRigidbody == null || !c.attachedRigidbody.IsMoving);

        /// <summary>One step of a scene: forces, gravity and motion, push-out, then collision and trigger messages.</summary>
        internal static void Step(SceneData scene, float dt)
        {
            float frameDelta = Time.deltaTime;
            Time.deltaTime = dt;
            var colliders = Colliders(scene);
            var bodies = EngineHost.allObjects.Where(go => go.sceneData == scene && go.IsLive && go.activeInHierarchy)
                .Select(go => go.GetComponent<Rigidbody>()).Where(rb => rb != null && rb.Top == rb).ToList();
            bodies.ForEach(rb => rb.Integrate(dt));

            foreach (var c in colliders)
            {
                var rb = c.attachedRigidbody;
                if (c.isTrigger || rb == null || rb.gameObject != c.gameObject || rb.Top != rb || rb.isKinematic)
                    continue;
                foreach (var s in colliders.Where(s => s != c && IsSolid(s) && !ignored[c.gameObject.layer, s.gameObject.layer]))
                    rb.PushOut(c.bounds, s.bounds);
            }

            var contacts = new HashSet<(Collider, Collider)>();
            var triggers = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ignored[a.gameObject.layer, b.gameObject.layer] || (ra != null && rb != null && ra.Top == rb.Top))
                        continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        if ((ra != null || rb != null) && Overlap(a.bounds, b.bounds, 0))
                            triggers.Add((a, b));
                    }
                    else if (((ra != null && ra.IsMoving) || (rb != null && rb.IsMoving)) && Overlap(a.bounds, b.bounds, contactSlop))
                        contacts.Add((a, b));
                }
            }

            // Only OnCollisionEnter is sent, whereas Unity also sends OnCollisionStay and
            // OnCollisionExit, which no step here produces.
            foreach (var (a, b) in contacts.Where(p => !scene.contacts.Contains(p)))
            {
                EngineHost.SendToObject(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                EngineHost.SendToObject(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
            }
            foreach (var (a, b) in triggers)
            {
                string message = scene.triggers.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                EngineHost.SendToObject(a.gameObject, message, b);
                EngineHost.SendToObject(b.gameObject, message, a);
            }
            foreach (var (a, b) in scene.triggers.Where(p => !triggers.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed))
            {
                EngineHost.SendToObject(a.gameObject, "OnTriggerExit", b);
                EngineHost.SendToObject(b.gameObject, "OnTriggerExit", a);
            }
            scene.contacts = contacts;
            scene.triggers = triggers;
            Time.deltaTime = frameDelta;
        }
    }
}
