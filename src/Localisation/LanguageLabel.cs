/*
 * Writes a given string into a UI Text component assigned in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Localisation
{
	public class LanguageLabel : MonoBehaviour
	{
		[SerializeField] 
		private Text label;

		public void SetLabelText(String labelText)
		{
			label.text = labelText; 
		}
	}

}
