/*
 * An inspector attribute that names the database type a reference field points into.
 */
using System;
using UnityEngine;

namespace ZalveTec.Databases
{
	public class CBDatabaseRefTypeAttribute : PropertyAttribute
	{
		public readonly Type DatabaseType;

		public CBDatabaseRefTypeAttribute(Type databaseType)
		{
			DatabaseType = databaseType;
		}
	}
}
