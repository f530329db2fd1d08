/*
 * Reloads the active scene by name in single mode, which also unloads any other open scenes.
 */
using ZalveTec.References;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementTooltip("Reloads the current Scene", "The corresponding Unity Scene needs to be added to the BuildSettings in order for this Command to work correctly.")]
	[CBStatementMenuEntry("Scene/Reload Scene")]
	public class ReloadSceneCommand : CBCommand
	{
		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		public override void StartExecution()
		{

			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}

		/// <summary>
		/// Skipping reloads too, so the reload always happens.
		/// </summary>
		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
