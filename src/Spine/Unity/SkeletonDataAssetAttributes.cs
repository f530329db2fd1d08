/*
 * Attribute types for marking serialized fields: an abstract base holds shared field options, and
 * SpineAtlasRegion stores the name of an atlas field.
 */
using System;
using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// Only one such attribute may be placed on a given field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class SpineAttributeBase : PropertyAttribute {
		public bool fallbackToTextField = false;
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
		public bool includeNone = true;
	}

	public class SpineAtlasRegion : PropertyAttribute {
		public string atlasAssetField;
		public SpineAtlasRegion (string atlasAssetField = "") {
			this.atlasAssetField = atlasAssetField;
		}
	}
}
