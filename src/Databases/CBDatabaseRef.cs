/*
 * A serializable string key that points into a database.
 */
using System;

namespace ZalveTec.Databases
{
	[Serializable]
    public class CBDatabaseRef
	{
		/// <summary>
		/// Both this initializer and the default constructor set "[empty]".
		/// </summary>
		public string KeyId = "[empty]";

		public CBDatabaseRef()
		{
			KeyId = "[empty]";
		}

		public CBDatabaseRef(string id)
		{
			KeyId = id;
		}
	}
}
