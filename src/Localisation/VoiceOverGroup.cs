using ZalveTec.Utils;
using UnityEngine;


namespace ZalveTec.Localisation {
	/// <summary>
	///     Simple wrapper-Scriptable object for an IntListType enum and an associated BaseIntList
	/// </summary>
	public class VoiceOverGroup : ScriptableObject {
		[SerializeField]
		private IntListTypeEnum Mode;

		private BaseIntList List;
	}
}
