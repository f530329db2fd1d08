/*
 * Holds one cursor's sprites (main, context and item background) and a hotspot vector, which
 * CursorView applies as the cursor image's pivot.
 */
using UnityEngine;

using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	public class CursorsDatabaseEntry : DatabaseEntry
	{
		#region Serialize fields
		[SerializeField] private Sprite icon;
		[SerializeField] private Sprite contextIcon;
		[SerializeField] private Sprite backgroundIcon;
		[SerializeField] private Vector2 hotspot;
		#endregion

		public Sprite GetIcon() { return icon; }

		public Sprite GetContextIcon() { return contextIcon; }

		public Sprite GetBackgroundIcon() { return backgroundIcon; }

		public Vector2 GetHotspot() { return hotspot; }
	}
}
