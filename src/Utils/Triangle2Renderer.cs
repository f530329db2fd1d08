/*
 * Builds the serialized triangle's mesh once in Awake and assigns it as the MeshFilter's shared
 * mesh; the required components guarantee the filter exists.
 */
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Utils {
  [RequireComponent(typeof(MeshRenderer))]
  [RequireComponent(typeof(MeshFilter))]
  public class Triangle2Renderer : MonoBehaviour {
    [SerializeField]
    private Triangle2 triangle;

    private void Awake() {
      MeshFilter meshFilter = GetComponent<MeshFilter>();
      meshFilter.sharedMesh = triangle.ToMesh();
    }
  } // end class Triangle2Renderer

} // end namespace ZalveTec.Utils
