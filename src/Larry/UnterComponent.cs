/*
 * Holds the inspector-assigned travel action and hands it out on request.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.Larry
{
	public class UnterComponent : MonoBehaviour
	{
		[SerializeField]
		private CBBaseAction travelAction;


		public CBBaseAction GetTravelAction()
		{
			return travelAction;
		}
	}
}
