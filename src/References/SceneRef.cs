/*
 * Holds a scene name, set by the constructor or by serialization, and exposes it read-only.
 */
namespace ZalveTec.References
{
	using System;
	using UnityEngine;

	[Serializable]
	public class SceneRef : CBRef
	{
		[SerializeField] private string sceneName;

		public SceneRef(string sceneName)
		{
			this.sceneName = sceneName;
		}

		public string SceneName
		{
			get
			{
				return sceneName;
			}
		}
	}
}
