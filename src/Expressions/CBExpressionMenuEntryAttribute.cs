/*
 * Class attribute that holds a menu path string. A class may carry several of these, each with its
 * own Path.
 */
using System;
using UnityEngine;
using System.IO;
using ZalveTec;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Expressions
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CBExpressionMenuEntryAttribute : Attribute
	{
		public readonly string Path;

		public CBExpressionMenuEntryAttribute(string path)
		{
			Path = path;
		}
	}
}
