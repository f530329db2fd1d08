/*
 * Loads a scene in single mode, which unloads the scenes already open.
 */
using ZalveTec.References;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementTooltip("Loads a Scene", "The corresponding Unity Scene needs to be added to the BuildSettings in order for this command to work correctly.")]
    [CBStatementMenuEntry("Scene/Load Scene")]
	public class LoadSceneCommand : CBCommand
	{
		[SerializeField] private SceneRef scene;
		[SerializeField] private bool asynchronous;
		[SerializeField] private bool wait;

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		public override void StartExecution()
		{
			// The async operation is not kept, and IsDone keeps the base result of true. The
			// action therefore moves on before the load completes.
			if (true == asynchronous)
			{
				SceneManager.LoadSceneAsync(scene.SceneName);
			} else
			{
				SceneManager.LoadScene(scene.SceneName);
			}
		}

        /// <summary>
        /// Skipping performs the same load, so the scene change is never dropped.
        /// </summary>
        public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
