/*
 * Attributes that tell editor menus and the database loader where a database type belongs.
 */
using System;
using UnityEngine;

namespace ZalveTec.Databases
{
	/// <summary>
	/// Several menu paths may be given for one class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CBDatabaseMenuEntryAttribute : Attribute
	{
		public readonly string Path;

		public CBDatabaseMenuEntryAttribute(string path)
		{
			Path = path;
		}
	}

    /// <summary>
    /// Only one per class. SubDirectory is null when the two-argument constructor is used, and that
    /// null means no extra folder level.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class CBDatabasePathAttribute : Attribute
	{
		public readonly string Directory;
		public readonly string SubDirectory;
		public readonly string File;

		public CBDatabasePathAttribute(string directory, string file)
		{
			Directory = directory;
			SubDirectory = null;
			File = file;
		}

		public CBDatabasePathAttribute(string directory, string subdirectory, string file)
		{
			Directory = directory;
			SubDirectory = subdirectory;
			File = file;
		}
    }
}
