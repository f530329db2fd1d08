using ZalveTec.References;
using ZalveTec.Systems;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalveTec.Actions
{
	[CBStatementTooltip("Loads a Scene additively",
		"The corresponding Unity Scene needs to be added to the BuildSettings in order for this command to work correctly.")]
	[CBStatementMenuEntry("Scene/Load Scene Additive")]
	public class LoadSceneAdditiveCommand : CBCommand
	{
		[SerializeField] private SceneRef scene;
		[SerializeField] private bool asynchronous;
		[SerializeField] private bool wait;
		
		private AsyncOperation asyncop;
		
		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		public override bool Wait()
		{
			return wait;
		}

		public override void StartExecution()
		{
			// Cleared each run so IsDone does not read a finished operation left from an earlier
			// load.
			asyncop = null;
			if (!asynchronous)
			{
				// A synchronous load leaves asyncop null, which IsDone treats as already complete.
				SceneManager.LoadScene(scene.SceneName, LoadSceneMode.Additive);
			}
			else
			{
				asyncop = SceneManager.LoadSceneAsync(scene.SceneName, LoadSceneMode.Additive);
			}
		}

		
		public override void SkipExecution()
		{
			//This command is fine since the object for loading syncronusly that are synchronus won't invoke
			//this anyway and  async operations "SkipExecution()" doesn't invoke the async version
			
			StartExecution();
		}

		/// <summary>
		/// Without wait the command reports done at once, even while an async load is still
		/// running.
		/// </summary>
		public override bool IsDone()
		{
			bool cond = false;
			if (!wait)
			{
				cond = true;
			}
			else if (asyncop == null)
			{
				//Scene was loaded synchronously
				cond = true;
			}
			else
			{
				// Only an async load with wait set actually blocks the action until the scene
				// finishes loading.
				cond = asyncop.isDone;
			}

			return cond;
		}


	}
}
