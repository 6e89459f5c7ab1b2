/*
 * At Start, gives each particle of the attached actor a color from the gradient, sampled at a
 * uniformly random point in [0, 1].
 */
using UnityEngine;
using System;

namespace Obi{
	[RequireComponent(typeof(ObiActor))]
	public class ColorRandomizer : MonoBehaviour
	{
		private ObiActor actor;
		public Gradient gradient = new Gradient();

		void Start(){

			actor = GetComponent<ObiActor>();

			for (int i = 0; i < actor.solverIndices.Length; i++){
				actor.solver.colors[actor.solverIndices[i]] = gradient.Evaluate(UnityEngine.Random.value);
			}

		}

	}
}
