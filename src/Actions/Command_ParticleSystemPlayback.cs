/*
 * Two timeline commands drive a ParticleSystem picked through an exposed reference: one starts
 * playback, the other stops it. ResolveReferences has to run first, because StartExecution works
 * on the system cached in the private field. Skipping does the same as starting, so a skipped step
 * still leaves the system in the state the command asks for.
 */
using UnityEngine;

namespace ZalveTec.Actions
{ 
	[CBStatementTooltip("Starts playback of a particle system.")]
	[CBStatementMenuEntry("Particles/Play Particle System")]
	public class PlayParticleSystem : CBCommand 
	{ 
		#region Inspector attributes
		[SerializeField] private ExposedReference<ParticleSystem> targetSystem;
		#endregion
		
		#region Private attributes
		private ParticleSystem resolvedTargetSystem;
		#endregion
		
		#region in-code attributes
		#endregion
		
		#region Unity lifecycle
		#endregion
		
		#region Public methods
		public override void ResolveReferences(IExposedPropertyTable resolver) 
		{
			//resolve property
			resolvedTargetSystem = targetSystem.Resolve(resolver);
		}
		 
		public override void StartExecution()
		{
			resolvedTargetSystem.Play();
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
		#endregion
		
		#region Private methods
		#endregion
	}

	[CBStatementTooltip("Stops playback of a particle system.")]
	[CBStatementMenuEntry("Particles/Stop Particle System")]
	public class StopParticleSystem : CBCommand 
	{ 
		#region Inspector attributes
		[SerializeField] private ExposedReference<ParticleSystem> targetSystem;
		#endregion
		
		#region Private attributes
		private ParticleSystem resolvedTargetSystem;
		[SerializeField] private ParticleSystemStopBehavior stopBehavior;
		#endregion
		
		#region in-code attributes
		#endregion
		
		#region Unity lifecycle
		#endregion
		
		#region Public methods
		public override void ResolveReferences(IExposedPropertyTable resolver) 
		{
			//resolve property
			resolvedTargetSystem = targetSystem.Resolve(resolver);
		}
		
		public override void StartExecution()
		{
			// The true argument applies the stop to child particle systems as well, and
			// stopBehavior chooses whether live particles are kept or cleared.
			resolvedTargetSystem.Stop(true, stopBehavior);
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
		#endregion
		
		#region Private methods
		#endregion
	}
}
