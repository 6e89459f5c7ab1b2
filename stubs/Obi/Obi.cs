// Stand-in for the Obi rope physics, a plain one: a solver holding particle arrays and simplices
// (one a particle), ropes whose particles come from their blueprint, attachments that hold a
// particle at their target and keep a held body on the rope, and contacts with colliders by phase.
// The rope's free particles are not simulated.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Obi
{
    public static class ObiUtils
    {
        public static readonly Color[] colorAlphabet =
        {
            new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.8f, 0.3f), new Color(0.2f, 0.4f, 0.9f),
            new Color(0.9f, 0.8f, 0.2f), new Color(0.7f, 0.3f, 0.9f), new Color(0.2f, 0.8f, 0.8f)
        };

        public static int GetGroupFromPhase(int phase) => phase & 0x00ffffff;
    }

    /// <summary>A particle (bodyA, its simplex) inside a collider (bodyB).</summary>
    public struct Contact
    {
        public int bodyA;
        /// <summary>
        /// Here bodyB holds the collider itself, whereas Obi gives an int index that must be looked
        /// up in its collider world.
        /// </summary>
        public ObiCollider bodyB;
    }

    public class ObiSolver : MonoBehaviour
    {
        public class ObiCollisionEventArgs
        {
            public List<Contact> contacts = new List<Contact>();
        }

        public delegate void CollisionCallback(ObiSolver solver, ObiCollisionEventArgs contacts);

        public Vector4[] positions = new Vector4[0];
        public Vector4[] velocities = new Vector4[0];
        public int[] phases = new int[0];
        public Color[] colors = new Color[0];
        public int[] simplices = new int[0];
        public event CollisionCallback OnCollision;
        Vector4[] lastPositions = new Vector4[0];

        internal int[] AddParticles(int count)
        {
            int first = positions.Length, size = first + count;
            System.Array.Resize(ref positions, size);
            System.Array.Resize(ref lastPositions, size);
            System.Array.Resize(ref velocities, size);
            System.Array.Resize(ref phases, size);
            System.Array.Resize(ref colors, size);
            System.Array.Resize(ref simplices, size);
            var indices = Enumerable.Range(first, count).ToArray();
            foreach (int i in indices)
                simplices[i] = i;
            return indices;
        }

        internal void Place(int index, Vector3 position)
        {
            positions[index] = lastPositions[index] = position;
            velocities[index] = Vector3.zero;
        }

        /// <summary>Holds attached particles, derives velocities, then raises the contacts.</summary>
        void FixedUpdate()
        {
            foreach (var attachment in GetComponentsInChildren<ObiParticleAttachment>())
                attachment.Hold();
            for (int i = 0; i < positions.Length; i++)
            {
                velocities[i] = ((Vector3)positions[i] - lastPositions[i]) / Time.deltaTime;
                lastPositions[i] = positions[i];
            }
            var args = new ObiCollisionEventArgs();
            for (int s = 0; s < simplices.Length; s++)
            {
                int particle = simplices[s];
                foreach (var collider in ObiCollider.enabledColliders.Where(c => c.Phase == ObiUtils.GetGroupFromPhase(phases[particle])))
                {
                    var bounds = collider.GetComponent<Collider>();
                    // A contact is found only when the particle lies inside the collider's
                    // axis-aligned bounds, not its real shape; Obi tests the actual shape against
                    // the particle's radius and contact distance.
                    if (bounds != null && bounds.enabled && bounds.bounds.Contains(positions[particle]))
                        args.contacts.Add(new Contact { bodyA = s, bodyB = collider });
                }
            }
            if (args.contacts.Count > 0)
                OnCollision?.Invoke(this, args);
        }
    }

    public class ObiActor : MonoBehaviour
    {
        public ObiSolver solver;
        public int[] solverIndices = new int[0];
    }

    public class ObiRopeBlueprint : ScriptableObject
    {
        public Vector3[] positions = new Vector3[0];
    }

    public class ObiRope : ObiActor
    {
        [SerializeField] ObiRopeBlueprint blueprint;

        /// <summary>Setting a blueprint puts the particles back where it has them.</summary>
        public ObiRopeBlueprint ropeBlueprint
        {
            get => blueprint;
            set
            {
                blueprint = value;
                Load();
            }
        }

        void Awake() => Load();

        void Load()
        {
            solver = GetComponentInParent<ObiSolver>();
            if (blueprint == null || solver == null)
                return;
            if (solverIndices.Length != blueprint.positions.Length)
                solverIndices = solver.AddParticles(blueprint.positions.Length);
            for (int i = 0; i < solverIndices.Length; i++)
            {
                solver.Place(solverIndices[i], transform.TransformPoint(blueprint.positions[i]));
                solver.phases[solverIndices[i]] = 0;
                solver.colors[solverIndices[i]] = Color.white;
            }
            foreach (var attachment in GetComponentsInChildren<ObiParticleAttachment>())
                attachment.Bind();
        }

        public Vector3 GetParticlePosition(int solverIndex) => solver.positions[solverIndex];

        /// <summary>The rope's length from its first particle to the given one.</summary>
        internal float RestLength(int particleIndex)
        {
            float length = 0;
            for (int i = 1; i <= particleIndex; i++)
                length += Vector3.Distance(blueprint.positions[i - 1], blueprint.positions[i]);
            return length;
        }
    }

    public class ObiParticleGroup : ScriptableObject
    {
        public List<int> particleIndices = new List<int>();
    }

    public class ObiParticleAttachment : MonoBehaviour
    {
        public ObiParticleGroup particleGroup;
        public float breakThreshold = Mathf.Infinity;
        [SerializeField] Transform m_Target;
        Vector3 offset;

        public Transform target
        {
            get => m_Target;
            set
            {
                m_Target = value;
                Bind();
            }
        }

        ObiRope Rope => GetComponent<ObiRope>();
        int ParticleIndex => particleGroup.particleIndices[0];

        internal void Bind()
        {
            var rope = Rope;
            if (m_Target != null && rope != null && rope.solverIndices.Length > ParticleIndex)
                offset = rope.GetParticlePosition(rope.solverIndices[ParticleIndex]) - m_Target.position;
        }

        /// <summary>Holds the particle at the target; a held body is kept within the rope's length of its first particle.</summary>
        internal void Hold()
        {
            var rope = Rope;
            // In this stub breakThreshold only switches holding off when it is zero or less, and
            // the attachment never breaks under load, unlike Obi, where a dynamic attachment
            // breaks once its constraint force exceeds the threshold.
            if (!isActiveAndEnabled || breakThreshold <= 0 || m_Target == null || rope.solverIndices.Length <= ParticleIndex)
                return;
            var body = m_Target.GetComponent<Rigidbody>();
            if (body != null)
            {
                Vector3 anchor = rope.GetParticlePosition(rope.solverIndices[0]);
                Vector3 d = m_Target.position + offset - anchor;
                float length = rope.RestLength(ParticleIndex), distance = d.magnitude;
                // A body past the rope's length is moved straight back and loses its outward
                // speed, whereas Obi couples a dynamically attached body through solver constraint
                // forces.
                if (distance > length)
                {
                    Vector3 n = d / distance;
                    body.Top.transform.position -= n * (distance - length);
                    float outward = Vector3.Dot(body.velocity, n);
                    if (outward > 0)
                        body.velocity -= n * outward;
                }
            }
            rope.solver.positions[rope.solverIndices[ParticleIndex]] = m_Target.position + offset;
        }
    }

    public class ObiCollider : MonoBehaviour
    {
        internal static readonly List<ObiCollider> enabledColliders = new List<ObiCollider>();

        public int Phase;

        void OnEnable() => enabledColliders.Add(this);
        void OnDisable() => enabledColliders.Remove(this);
    }
}
