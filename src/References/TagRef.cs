/*
 * Holds a tag name set through serialization and exposes it read-only.
 */
namespace ZalveTec.References
{
	using System;
	using UnityEngine;

	[Serializable]
	public class TagRef : CBRef
	{
		[SerializeField] private string tagName;

		public string TagName
		{
			get
			{
				return tagName;
			}
		}
	}
}
