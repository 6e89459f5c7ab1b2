/*
 * Tints each particle of the attached actor by its solver velocity every LateUpdate, one color
 * channel per axis. Each component is divided by sensibility, clamped to [-1, 1] and shifted into
 * [0, 1], so a particle at rest shows mid grey.
 */
using UnityEngine;

namespace Obi{
	[RequireComponent(typeof(ObiActor))]
	public class ColorFromVelocity : MonoBehaviour
	{
		private ObiActor actor;
        public float sensibility = 0.2f;

		void Awake(){
			actor = GetComponent<ObiActor>();
		}

		public void OnEnable()
		{
			
		}

		void LateUpdate(){

			if (!isActiveAndEnabled || actor.solver == null)
				return;

			// get the colors array from the solver:
			var colors = actor.solver.colors;

            for (int i = 0; i < actor.solverIndices.Length; ++i)
            {

                int solverIndex = actor.solverIndices[i]; // get particle i in the solver

                Vector4 velocity = actor.solver.velocities[solverIndex];

                // With sensibility 0.2, a velocity.x of 0.1 gives 0.5 and then red 0.75; 0.2 or
                // faster saturates red at 1. Alpha is 1.
                colors[solverIndex] = new Color(
                    Mathf.Clamp(velocity.x / sensibility, -1, 1) * 0.5f + 0.5f,
                    Mathf.Clamp(velocity.y / sensibility, -1, 1) * 0.5f + 0.5f,
                    Mathf.Clamp(velocity.z / sensibility, -1, 1) * 0.5f + 0.5f
                );
            }

		}
		
	}
}
