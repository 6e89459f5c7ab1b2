using UnityEngine;

namespace Obi{
	[RequireComponent(typeof(ObiActor))]
	public class ColorFromPhase : MonoBehaviour
	{
		private ObiActor actor;

		void Awake(){
			actor = GetComponent<ObiActor>();
		}

		void LateUpdate(){

			// solverIndices only point into solver arrays once the actor is in a solver, so the
			// loop is skipped until then.
			if (!isActiveAndEnabled || actor.solver == null)
				return;

			// get the colors array from the solver:
            var colors = actor.solver.colors;

			for (int i = 0; i < actor.solverIndices.Length; ++i){

				int solverIndex = actor.solverIndices[i]; // get particle i in the solver

				// get the group index from this particle's phase:
				int group = ObiUtils.GetGroupFromPhase(actor.solver.phases[solverIndex]);

                // The modulo wraps the group index, so groups N and N + colorAlphabet.Length get
                // the same colour.
                colors[solverIndex] = ObiUtils.colorAlphabet[group % ObiUtils.colorAlphabet.Length];
			}

		}
		
	}
}
