/*
 * Loads and caches database assets from Resources, keyed by type, using the path declared in each
 * type's CBDatabasePathAttribute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Databases
{
    public class CBDatabaseManager
	{
		private static CBDatabaseManager instance;

		private static Dictionary<Type, CBBaseDatabase> databases;

		/// <summary>
		/// Returns only the folder part. For example, Directory "DB" with SubDirectory "Items"
		/// gives "DB/Items", and without a subdirectory it gives "DB". Returns null if the type has
		/// no path attribute.
		/// </summary>
		public static string GetDatabasePath(Type type)
		{
			CBDatabasePathAttribute attr = CBReflection.GetFirstAttribute<CBDatabasePathAttribute>(type);
			if (null != attr)
			{
				string path = attr.Directory;
				if (null != attr.SubDirectory)
				{
					path = path + "/" + attr.SubDirectory;
				}

				return path;
			}

			return null;
		}

		/// <summary>
		/// The type must carry the path attribute; otherwise nothing is cached and the indexer
		/// below throws KeyNotFoundException. Initialize runs on every call, not only when the
		/// asset is first loaded.
		/// </summary>
		public static CBBaseDatabase GetDatabase(Type type)
		{
			if (null == databases)
			{
				databases = new Dictionary<Type, CBBaseDatabase>();
			}

			if (!databases.ContainsKey(type))
			{
				CBDatabasePathAttribute attr = CBReflection.GetFirstAttribute<CBDatabasePathAttribute>(type);

				if (null != attr)
				{
					string path = getDBPath(attr);

					databases.Add(type, Resources.Load(path, type) as CBBaseDatabase);
				}
			}

			databases[type].Initialize();

			return databases[type];
		}

		/// <summary>
		/// Same flow as the Type overload, and it shares the same cache, so both overloads return
		/// the same instance for a type.
		/// </summary>
		public static T GetDatabase<T>() where T : CBBaseDatabase
		{
			if (null == databases)
			{
				databases = new Dictionary<Type, CBBaseDatabase>();
			}

			if (!databases.ContainsKey(typeof(T)))
			{
				CBDatabasePathAttribute attr = CBReflection.GetFirstAttribute<CBDatabasePathAttribute>(typeof(T));

				if (null != attr)
				{
					string path = getDBPath(attr);

					databases.Add(typeof(T), Resources.Load(path, typeof(T)) as T);
				}
			}

			databases[typeof(T)].Initialize();

            return databases[typeof(T)] as T;
		}

		/// <summary>
		/// Appends the file to the folder. For example, "DB", "Items" and "ItemDB" give
		/// "DB/Items/ItemDB", the path Resources.Load expects.
		/// </summary>
		private static string getDBPath(CBDatabasePathAttribute attr)
		{
			string path = attr.Directory;
			if (null != attr.SubDirectory)
			{
				path = path + "/" + attr.SubDirectory;
			}

			return path = path + "/" + attr.File;
		}
	}
}
