// Stand-in for the Obi rope physics: a solver holding particle arrays and simplices, ropes whose
// particles come from their blueprint, particle attachments and colliders with a phase.
using System.Collections.Generic;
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

    public class ObiSolver : MonoBehaviour
    {
        public Vector4[] positions = new Vector4[0];
        public Vector4[] velocities = new Vector4[0];
        public int[] phases = new int[0];
        public Color[] colors = new Color[0];
        public int[] simplices = new int[0];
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

        public ObiRopeBlueprint ropeBlueprint { get => blueprint; set => blueprint = value; }

        public Vector3 GetParticlePosition(int solverIndex) => solver.positions[solverIndex];
    }

    public class ObiParticleGroup : ScriptableObject
    {
        public List<int> particleIndices = new List<int>();
    }

    public class ObiParticleAttachment : MonoBehaviour
    {
        public ObiParticleGroup particleGroup;
        public Transform target;
        public float breakThreshold = Mathf.Infinity;
    }

    public class ObiCollider : MonoBehaviour
    {
        public int Phase;
    }
}
