/*
 * Supplies a dialogue's option list and serves as an exposed-property table, passing every lookup,
 * set and clear to its serialized table so exposed references can be resolved against this object.
 */
using System.Collections.Generic;

using UnityEngine;

using ZalveTec.References;

namespace ZalveTec.Larry
{
	public class DialogueContext : MonoBehaviour, IExposedPropertyTable
	{
		#region Serialized fields
		[SerializeField] BasicExposedPropertiesTable exposedProperties;

		[SerializeField] private DialogueData dialogueData;
		#endregion

		#region Property methods
		public DialogueOptionData GetOption(int optionIndex)
		{
			DialogueOptionData selectedOption = null;
			if (optionIndex >= 0 && optionIndex < dialogueData.Options.Count)
			{
				selectedOption = dialogueData.Options[optionIndex];
			}
			return selectedOption;
		}

		public List<DialogueOptionData> GetOptions()
		{
			return dialogueData.Options;
		}
		#endregion

		#region IExposedPropertyTable implementation
		public void SetReferenceValue(PropertyName id, Object value)
		{
			exposedProperties.SetReferenceValue(id, value);
		}

		public Object GetReferenceValue(PropertyName id, out bool idValid)
		{
			return exposedProperties.GetReferenceValue(id, out idValid);
		}

		public void ClearReferenceValue(PropertyName id)
		{
			exposedProperties.ClearReferenceValue(id);
		}
		#endregion
	}
}
