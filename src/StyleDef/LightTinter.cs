/*
 * Sets the attached Light's color to a color from the colors database at Start. Awake first
 * resolves the StyleDefSystem into a static field shared by all instances. SetTint can be called
 * again later to reapply the color, and it throws if tint names no entry.
 */
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Systems;

namespace ZalveTec.StyleDef
{
	[RequireComponent(typeof(Light))]
	public class LightTinter : MonoBehaviour, CBComponent<StyleDefSystem>
	{
		[SerializeField][CBDatabaseRefType(typeof(ColorsDatabase))]
		private CBDatabaseRef tint;

		private static StyleDefSystem styleDefSystem;

		#region Registration
		
		public void RegisterSystem(StyleDefSystem styleDefSystem)
		{
			LightTinter.styleDefSystem = styleDefSystem;
		}
		
		#endregion Registration

		private void Awake()
		{
			if (styleDefSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<StyleDefSystem>());
			}
		}

		void Start()
		{
			SetTint();
		}

		public void SetTint()
		{
			Light light = this.gameObject.GetComponent<Light>();
			light.color = styleDefSystem.GetColor(tint);
		}
	}
}
