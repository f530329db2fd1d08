using UnityEngine;
using System.Collections;
using ZalveTec.Actions;
using ZalveTec.Utils; 

namespace ZalveTec.GFX
{ 
	[CBStatementMenuEntry("Global/Line Renderer/Set Width")]
	public class SetLineRendererWidthCommand : CBCommand
	{		
		/// <summary>
		/// Held as a direct serialized reference, so ResolveReferences has nothing to resolve.
		/// </summary>
		[SerializeField] private LineRenderer lineRenderer;
		[SerializeField] private float targetWidth;
		[SerializeField] private float duration;
		[SerializeField] private Easing.Type easingType;
		[SerializeField] private bool wait;
		bool isDone;
		System.Collections.IEnumerator operation;
		
		#region Public methods
		public override void ResolveReferences(IExposedPropertyTable resolver) 
		{

		}

		/// <summary>
		/// When false, the sequence does not block on this command, which eases on beside it.
		/// </summary>
		public override bool Wait()
		{
			return wait;
		}
		
		public override bool IsDone()
		{
			// Finished when there is no renderer or once the width has reached its target.
			return lineRenderer == null || isDone == true;
		}
		
		public override void StartExecution()
		{
			// Reset on each start so that a reused command does not report done from an earlier
			// run.
			isDone=false;
			operation = null;
			if(lineRenderer != null)
			{
				if(duration > 0)
				{
					operation = lerp();
				}
				else
				{
					// With a zero or negative duration the width jumps to the target.
					lineRenderer.widthMultiplier = targetWidth;
					isDone = true;
				} 
			}
		}

		public override void UpdateCommand()
		{
			// One step of the lerp a frame.
			if(operation != null)
			{
				operation.MoveNext();
			}
		}
		#endregion
		#region Private methods
        /// <summary>
        /// Eases widthMultiplier from its value at the first step to targetWidth over duration
        /// seconds.
        /// </summary>
        System.Collections.IEnumerator lerp()
        { 
            float t = 0;
            float initialWidth = lineRenderer.widthMultiplier;
            
            while(!isDone)
            {				 
				t += Time.deltaTime;
				// Unclamped lerp lets easing curves overshoot. Example: halfway through a 2 second
				// fade from 1 to 3 with linear easing, the width is 2.
				lineRenderer.widthMultiplier = Mathf.LerpUnclamped(initialWidth, targetWidth, Easing.EvalEasing(easingType, 0, 1, t / duration));
				
				// The step that passes duration still writes an eased value for t/duration
				// slightly above 1, and no final exact write follows.
				isDone = t >= duration;
				//wait one frame
				yield return null; 
            }
        }
		#endregion
	}
	 
}
