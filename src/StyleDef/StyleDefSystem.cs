/*
 * Loads the colors database in Awake and resolves color references against it. GetColor throws
 * DatabaseEntryNotFoundException when a reference matches no entry, so a caller gets either a
 * stored color or an exception.
 */
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;
using ZalveTec.Nodes;

namespace ZalveTec.StyleDef
{
	[DisallowMultipleComponent][RequireComponent(typeof(SystemManager))]
	public class StyleDefSystem : CBSystem
	{
		private ColorsDatabase colorDB;

		private void Awake()
		{
			colorDB = CBDatabaseManager.GetDatabase<ColorsDatabase>();
		}

		public Color GetColor(CBDatabaseRef colorRef)
		{
			ColorsDatabaseEntry colorDBEntry = colorDB.GetEntry(colorRef);
			if (colorDBEntry != null)
			{
				return colorDBEntry.GetColor();
			}
			throw new DatabaseEntryNotFoundException();
		}
	}
}
