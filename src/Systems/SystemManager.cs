/*
 * Keeps one manager that collects the CBSystem components on its own GameObject and lets callers
 * look them up by type. Awake sets the static instance, keeps it across scene loads in play mode
 * and destroys later duplicates in play mode; GetSystem then scans the collected list.
 */
namespace ZalveTec.Systems
{
	using System.Collections.Generic;
	using UnityEngine;
	using ZalveTec.Utils;

	[CBScriptOrder(-100)]
	[DisallowMultipleComponent]
	[ExecuteInEditMode]
	public class SystemManager : MonoBehaviour
	{
		private List<CBSystem> systems;
		private static SystemManager instance;

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;

				if (Application.isPlaying)
				{
					DontDestroyOnLoad(this);
				}
			}
			else
			{
				if (this != instance)
				{
					if (Application.isPlaying)
					{
						DestroyImmediate(gameObject);
						return;
					}
				}
			}

			systems = new List<CBSystem>();
			CBSystem[] allSystems = gameObject.GetComponents<CBSystem>();
			foreach (CBSystem system in allSystems)
			{
				systems.Add(system);
			}
		}

		public static bool IsInitialized()
		{
			return (instance != null);
		}

		public static T GetSystem<T>() where T : CBSystem
		{
			// Needs IsInitialized to be true, since instance is dereferenced directly; returns the
			// first system assignable to T, or null if none matches.
			List<CBSystem> systems = instance.systems;
			int systemsCount = systems.Count;
			for (int i = 0; i < systemsCount; ++i)
			{
				T system = systems[i] as T;
				if (system != null)
				{
					return system;
				}
			}

			return null;
		}

		public static void RegisterSystem<T>(CBComponent<T> component) where T : CBSystem
		{
			component.RegisterSystem(GetSystem<T>());
		}
	}
}
