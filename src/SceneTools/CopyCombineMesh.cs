/*
 * Merges the meshes listed in meshData at Start. It builds one combined mesh for each distinct
 * pair of shared material and lightmap index, and puts each on a new child GameObject with the
 * renderer settings set here. combine first groups the entries by that pair. For each group it
 * fills one CombineInstance per entry with the world matrix, shared mesh and lightmap offsets,
 * merges them, and adds a MeshFilter and MeshRenderer. When useStaticBatch is set, each new child
 * also gets a StaticBatch component that holds its renderer. The source objects are not changed.
 */
using System.Collections.Generic;
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.Rendering;

namespace ZalveTec.SceneTools
{
    [CBScriptOrder(-1)]
    public class CopyCombineMesh : MonoBehaviour
    {
        [Header("Mesh Data")]
        [SerializeField][ReorderableList(true)]
        MeshDataList meshData;

		[Header("Renderer Settings")]
		[SerializeField]
		UnityEngine.Rendering.ShadowCastingMode shadowCastingMode;
		[SerializeField]
		bool receiveShadows;
        [SerializeField]
        UnityEngine.Rendering.LightProbeUsage lightProbeUsage;
        [SerializeField]
        UnityEngine.Rendering.ReflectionProbeUsage reflectionPropeUsage;

        [Header("Config")]
        [SerializeField]
        bool combineAwake = true;
        [SerializeField]
        bool useStaticBatch = true;
        [SerializeField]
        MotionVectorGenerationMode motionVectorGenerationMode = UnityEngine.MotionVectorGenerationMode.ForceNoMotion;

        void Start()
        {
            if( combineAwake )
            {
                combine();
            }
        }

        /// <summary>
        /// Groups the listed meshes by shared material and lightmap index, then builds one combined mesh
        /// and one child GameObject per group. Entries whose renderer or material is null are skipped.
        /// </summary>
        void combine()
        {
            // The key compares both parts. Two entries with the same Material instance but
            // different lightmap indices therefore go to separate meshes.
            Dictionary<KeyValuePair<Material, int>, List<MeshData> > materialData = new Dictionary<KeyValuePair<Material, int>, List<MeshData>>();

            int meshDatasLength = meshData.Count;
            for( int c=0; c<meshDatasLength; c++ )
            {
                Material material = meshData[c].Material;
                if( material != null )
                {
                    List<MeshData> materialMeshData = null;
                    KeyValuePair<Material, int> key = new KeyValuePair<Material, int>( material, meshData[c].LightmapIndex );
                    // The first entry seen for a material and lightmap creates its list, so entries
                    // sharing both still yield only one combined object.
                    if( materialData.TryGetValue( key, out materialMeshData ) == false )
                    {
                        materialMeshData = new List<MeshData>();
                        materialData.Add( key, materialMeshData );
                    }
                    materialMeshData.Add( meshData[c] );
                }
            }

            foreach( var kv in materialData )
            {
                Material material = kv.Key.Key;
                List<MeshData> materialMeshData = kv.Value;

                int meshCount = materialMeshData.Count;
                if( meshCount > 0 )
                {
                    // All entries in a group share one lightmap index, so the first entry's index
                    // holds for the whole group.
                    int lightmapIndex = materialMeshData[0].LightmapIndex;

                    // subMeshIndex is left at its default of 0, so only each source's first
                    // submesh goes into the result.
                    CombineInstance[]       meshCombineInstance = new CombineInstance[ meshCount ];
                    for( int c=0; c<meshCount; c++ )
                    {
                        MeshFilter              filter          = materialMeshData[c].Filter;
                        MeshRenderer            sourceRenderer  = materialMeshData[c].Renderer;

                        // The world matrix bakes each source's placement into the merged vertices.
                        meshCombineInstance[c].transform                = materialMeshData[c].Transform.localToWorldMatrix;
                        meshCombineInstance[c].mesh                     = filter.sharedMesh;
                        // Each part keeps its own region of the lightmap. CombineMeshes applies
                        // these offsets to the lightmap UVs when its last flag is true.
                        meshCombineInstance[c].lightmapScaleOffset      = sourceRenderer.lightmapScaleOffset;
                        meshCombineInstance[c].realtimeLightmapScaleOffset = sourceRenderer.realtimeLightmapScaleOffset;
                    }

                    // Groups that share a material but differ in lightmap index get the same name.
                    GameObject          meshGO          = new GameObject( "combine_mesh_" + material.name );
                    // Assigning parent keeps the world pose the new object was created with. The
                    // world-space vertices therefore still line up with their sources.
                    meshGO.transform.parent             = transform;
                    Mesh                mesh            = new Mesh();
                    // The flags merge all parts into one submesh, apply each instance's matrix and
                    // apply the lightmap scale-offsets.
                    mesh.CombineMeshes( meshCombineInstance, true, true, true );

                    MeshFilter          meshFilter      = meshGO.AddComponent<MeshFilter>();
                    meshFilter.mesh                     = mesh;

                    MeshRenderer        renderer        = meshGO.AddComponent<MeshRenderer>();
                    // This matches the group's index, so the offsets baked into the UVs point into
                    // the right lightmap.
                    renderer.lightmapIndex              = lightmapIndex;
                    renderer.sharedMaterial             = material;

                    renderer.shadowCastingMode          = shadowCastingMode;
                    renderer.receiveShadows             = receiveShadows;
                    renderer.motionVectorGenerationMode = motionVectorGenerationMode;
                    renderer.lightProbeUsage            = lightProbeUsage;
                    renderer.reflectionProbeUsage       = reflectionPropeUsage;

                    if ( useStaticBatch )
                    {
                        StaticBatch sb = meshGO.AddComponent<StaticBatch>();
                        sb.Renderer = renderer;
                    }
                }
            }
        }

        /// <summary>
        /// A serialized entry that names one source mesh. Transform returns customTransform when
        /// useCustomTransform is set, and otherwise the filter's own transform.
        /// </summary>
        [System.Serializable]
        private class MeshData
        {
            [SerializeField]
            MeshFilter          filter;
            [SerializeField]
            MeshRenderer        renderer;
            [SerializeField]
            bool                useCustomTransform;
            [ConditionalReadOnly("useCustomTransform", true)]
            [SerializeField]
            Transform           customTransform;

			public MeshFilter           Filter          { get{ return filter; } }
			public MeshRenderer         Renderer        { get{ return renderer; } }
            public Material             Material        { get{ return renderer == null ? null : renderer.sharedMaterial; } }
			/// <summary>
			/// There is no null check here. combine reads this only for entries whose Material was
			/// not null, which means their renderer exists.
			/// </summary>
			public int                  LightmapIndex   { get{ return Renderer.lightmapIndex; } }
            public Transform            Transform       { get{ return useCustomTransform ? customTransform : filter.transform; } }
		}

        /// <summary>
        /// A non-generic subclass that gives meshData a concrete list type.
        /// </summary>
        [System.Serializable]
        class MeshDataList : ReorderableList<MeshData>
        {
        }
    }
}
