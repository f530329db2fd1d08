/*
 * Holds a MeshRenderer. CopyCombineMesh fills it for each combined child it creates.
 */
using UnityEngine;

namespace ZalveTec.SceneTools
{
    public class StaticBatch : MonoBehaviour 
    {
		#region fields

		public MeshRenderer Renderer;

		#endregion
    }
}
