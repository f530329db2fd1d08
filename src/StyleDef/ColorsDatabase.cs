/*
 * Declares the database asset of named colors; each entry stores one Color that StyleDefSystem
 * looks up by reference.
 */
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Utils;

namespace ZalveTec.StyleDef
{
	[CBDatabasePath ("StyleDef", "Colors", "ColorsDatabase")]
	[CBDatabaseMenuEntry ("StyleDef/Colors")]
	public class ColorsDatabase : CBDatabase<ColorsDatabaseEntry>
	{
	}
	
	public class ColorsDatabaseEntry : DatabaseEntry
	{
		[SerializeField] private Color color;
		
		public Color GetColor()
		{
			return color;
		}
	}
}
