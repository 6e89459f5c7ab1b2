// Stand-in for the game engine's renderers, particles and audio: nothing is drawn or heard; a
// particle system and a sound print a line each, so a run shows them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> positions = new List<Vector3>();

        public int positionCount
        {
            get => positions.Count;
            set
            {
                while (positions.Count < value)
                    positions.Add(Vector3.zero);
                positions.RemoveRange(value, positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        void Start()
        {
            var p = transform.position;
            Console.WriteLine($"[particles] {name} at ({p.x:F2}, {p.y:F2})");
        }
    }

    public class AudioSource : Behaviour
    {
        public void Play() => Console.WriteLine($"[sound] {name}");
    }
}
