/*
 * A component with no fields or methods.
 */
using UnityEngine;


namespace ZalveTec.QuestManagement {
	public class QuestRuntimeData : MonoBehaviour {
		
	}
}
