/*
 * Snapshot of game state that controllers check before reporting input; the mouse controller also
 * uses ActiveCamera.
 */
using System;
using UnityEngine;
using InControl;
using ZalveTec.Cameras;

namespace ZalveTec.Larry
{
	[Serializable]
	public class InputContext
	{
		public bool IsCutsceneRunning;

		public bool IsItemEquipped;
		public bool IsItemSelected;

		public bool IsHotspotSelected;

		public ACameraComponent ActiveCamera;

		public CharacterComponent ActiveCharacter;
	}
}
