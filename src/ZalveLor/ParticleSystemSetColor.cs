/*
 * Turns on the colour-over-lifetime module of every ParticleSystem in the target and its children.
 * It sets each one to the single colour in gradient.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class ParticleSystemSetColor : FsmStateAction
	{
		public FsmColor gradient;
		public FsmGameObject target;

		public override void OnEnter()
		{
			var go = target.Value;
            var particles = go.GetComponentsInChildren<ParticleSystem>();

            foreach (var particle in particles) {
				// Changes made through the module value apply straight to the particle system, so
				// nothing needs to be written back.
				var colorModule = particle.colorOverLifetime;
				colorModule.enabled = true;
				colorModule.color = new ParticleSystem.MinMaxGradient(gradient.Value);
            }
		}
	}
}
