/*
 * A serialized list of entries, with a dictionary index built lazily on first access.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Databases
{
	public abstract class CBDatabase<T> : CBBaseDatabase, IEnumerable<T> where T : DatabaseEntry
	{
		[SerializeField]
		protected List<T> entries;

		protected Dictionary<string, T> entriesDict;

		/// <summary>
		/// Built only once, while the index is null. Entries added to the list later are not
		/// indexed. A duplicate KeyID makes Dictionary.Add throw.
		/// </summary>
		private void buildDatastructure()
		{
			if (null == entriesDict)
			{
				if (null == entries)
				{
					entries = new List<T>();
				}

				entriesDict = new Dictionary<string, T>(entries.Count);
				foreach (T entry in entries)
				{
					entriesDict.Add(entry.EntryKey.KeyID, entry);
				}
			}
		}

        public override List<string> GetKeys()
		{
			buildDatastructure();
			return new List<string>(entriesDict.Keys);
		}

		/// <summary>
		/// Returns null when the key is not present.
		/// </summary>
		public T GetEntry(CBDatabaseRef dbref)
		{
			buildDatastructure();

			T obj = null;

			entriesDict.TryGetValue(dbref.KeyId, out obj);
			return obj;
		}

		public override DatabaseEntry GetEntry(string guid)
		{
			buildDatastructure();

			T obj = null;

			entriesDict.TryGetValue(guid, out obj);
			return obj;
		}

		/// <summary>
		/// Enumerates the serialized list in its stored order rather than the dictionary.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			buildDatastructure();
			return entries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
