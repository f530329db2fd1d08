/*
 * Merges the meshes under this object into fewer render units, in one of two ways chosen by
 * combineType. In static mode, addStaticBatchComponent first puts StaticBatch markers on
 * static-flagged child renderers. combineStatic then groups their GameObjects by shared material
 * and hands each group to Unity's static batching, with rendererParent as root. In dynamic mode,
 * each enabled child mesh is baked into a new world-space mesh per material under rendererParent,
 * the source renderers are hidden, and the inspector renderer settings are applied. Combining runs
 * from the context menu, or once in Start.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System;
using System.Collections.Generic;

namespace ZalveTec.SceneTools
{
    public class CombineChildMeshes : MonoBehaviour
    {
        enum CombingingType
        {
            Static,
            Dynamic
        }

        #region Inspector attributes 
        public bool combineOnAwake;
        
        [Header("Settings")]
        //where to add the combined mesh
        [SerializeField] Transform rendererParent;
        
        //how to combine the meshes
        [SerializeField] CombingingType combineType;

        [Header("Renderer Default Settings")]

        [SerializeField] public ShadowCastingMode shadowCastingMode;
        [SerializeField] public bool receiveShadows;
        [SerializeField] public LightProbeUsage lightProbeUsage;
        [SerializeField] public ReflectionProbeUsage reflectionPropeUsage;
        [SerializeField] public MotionVectorGenerationMode motionVectors = MotionVectorGenerationMode.ForceNoMotion;
        #endregion

        #region inspector methods
        [ContextMenu("Combine")]
        [References.ExposeMethod]
        void combine()
        {
            // The static path reads rendererParent.gameObject, so it needs rendererParent
            // assigned; the dynamic path parents its new objects under it.
            switch(combineType)
            {
                case CombingingType.Dynamic:
                    combineDynamic();
                break;
                case CombingingType.Static:
                    combineStatic();
                break;
            }
        }
        #endregion

        #region Unity lifecycle
        // Start is called before the first frame update
        void Start()
        {
            // When combineOnAwake is set, combining happens once, in Start, before the first frame
            // update.
            if(combineOnAwake)
            {
                combine();
            }        
        } 
        #endregion
        #region Static batch
        #region inspector methods
        [ContextMenu("Add Static Batch Component")]
        void addStaticBatchComponent()
        {
            // GetComponentsInChildren includes this object's own renderer and skips inactive
            // objects. Only renderers whose GameObject is flagged static get a marker.
            var rendererList = GetComponentsInChildren<MeshRenderer>();
            for(int i = 0, imax = rendererList.Length; i < imax; ++i)
            {
                var renderer = rendererList[i];
                //check if renderer is none null
                if(renderer != null)
                {
                    //check if renderer is static
                    if(renderer.gameObject.isStatic)
                    {
                        // An existing marker is reused so repeated runs do not stack components;
                        // either way its Renderer is refreshed below.
                        var staticBatch = renderer.gameObject.GetComponent<StaticBatch>();
                        //check if we dont already have the static batch component
                        if(staticBatch == null)
                        {   
                            staticBatch = renderer.gameObject.AddComponent<StaticBatch>();
                        }
                        //assign to component
                        staticBatch.Renderer = renderer;
                    } 
                }
            }
        }

        [ContextMenu("Remove All Static Batch Component")]
        void removeAllStaticBatchComponent()
        {
            var componentList = GetComponentsInChildren<StaticBatch>();
            for(int i = 0, imax = componentList.Length; i < imax; ++i)
            {
                // DestroyImmediate removes the markers at once, which a context-menu call in edit
                // mode needs, since Destroy is not allowed outside play mode.
                DestroyImmediate(componentList[i]);
            }   
        }

        [ContextMenu("Remove Redundant Static Batch Component")]
        void removeRedunantStaticBatchComponents()
        {

            
        }
        #endregion
        void combineStatic()
        {
            // Groups marker GameObjects by their renderer's shared material. The Contains check
            // keeps a GameObject from being listed twice when it carries more than one marker.
            var indexMap = new Dictionary<Material, List<GameObject>>();            
            var componentList = GetComponentsInChildren<StaticBatch>();
            for(int i = 0, imax = componentList.Length; i < imax; ++i)
            {
                var staticComponent = componentList[i];
                if(staticComponent != null
                &&  staticComponent.Renderer != null)
                {
                    var mat = staticComponent.Renderer.sharedMaterial;
                    if(!indexMap.ContainsKey(mat))
                    {
                        indexMap.Add(mat, new List<GameObject>());
                    }

                    if(!indexMap[mat].Contains(staticComponent.gameObject))
                    {
                        indexMap[mat].Add(staticComponent.gameObject);
                    } 
                }
            }

            // combine over map
            foreach(var list in indexMap.Values)
            { 
                // Each material group becomes its own static batch, with rendererParent as the
                // batch root.
                StaticBatchingUtility.Combine(list.ToArray(), rendererParent.gameObject); 
            }   
        }
        #endregion
        #region Polygon combine
        void combineDynamic()
        { 
            //create map of meshfilters and materials
            var indexMap = new Dictionary<Material, List<MeshFilter>>();           
            var filterList = GetComponentsInChildren<MeshFilter>();
            for(int i = 0, imax = filterList.Length; i < imax; ++i)
            {
                var filter = filterList[i];
                // activeSelf checks only the object's own flag; objects inactive in the hierarchy
                // are already left out by GetComponentsInChildren.
                if(filter != null && filter.gameObject.activeSelf)
                {
                    var renderer = filter.gameObject.GetComponent<MeshRenderer>();
                    // Only enabled renderers are taken, and each is disabled once listed, so a
                    // repeat run skips meshes already merged. If rendererParent lies under this
                    // object, the combined meshes from an earlier run are enabled and would be
                    // picked up again.
                    if(renderer != null && renderer.enabled)
                    {
                        if(!indexMap.ContainsKey(renderer.sharedMaterial))
                        {
                            indexMap.Add(renderer.sharedMaterial, new List<MeshFilter>());
                        }

                        //add mesh to idx list
                        indexMap[renderer.sharedMaterial].Add(filter);

                        //disable render
                        renderer.enabled = false;
                    }
                }
            }  

            //combine meshes with the same material
            foreach(var item in indexMap)
            {
                //take over dat!
                var material = item.Key;
                var meshes = item.Value;

                var max = meshes.Count;

                //create the combine insatancen
                CombineInstance[] combine = new CombineInstance[max];
            
                 for(var i = 0; i < max; ++i)
                {
                    var instancen =  meshes[i];
                    // Storing localToWorldMatrix with each mesh bakes its full world placement
                    // into the combined vertices.
                    combine[i].mesh = instancen.sharedMesh;

                    //first takout take matrix transformations!
                    combine[i].transform = instancen.transform.localToWorldMatrix;

                }

                //create a parent from which all other mesh combines will be children
                GameObject combinedMeshParent = new GameObject("mesh " + material.name);
                // Assigning transform.parent keeps the new object's world pose at the origin, so
                // the world-space vertices show up where the source objects were.
                combinedMeshParent.transform.parent = rendererParent; 

                Mesh combinedMesh = new Mesh();
                // UInt32 indices allow a merged mesh with more than 65535 vertices, which 16-bit
                // indices would overflow.
                combinedMesh.indexFormat = IndexFormat.UInt32;
                // mergeSubMeshes true yields a single submesh for the one shared material, and
                // useMatrices true applies the transforms stored above.
                combinedMesh.CombineMeshes(combine, true, true);

                MeshFilter newFilter = combinedMeshParent.AddComponent<MeshFilter>();
                newFilter.mesh = combinedMesh;

                MeshRenderer combinedMeshRenderer = combinedMeshParent.AddComponent<MeshRenderer>();
                combinedMeshRenderer.sharedMaterial = material; 
                
                //configure it
                combinedMeshRenderer.shadowCastingMode = shadowCastingMode;
                // Shadow, motion vector and probe options come from the inspector fields, not from
                // the source renderers.
                combinedMeshRenderer.receiveShadows =  receiveShadows;
                combinedMeshRenderer.motionVectorGenerationMode = motionVectors;
                combinedMeshRenderer.lightProbeUsage = lightProbeUsage;
                combinedMeshRenderer.reflectionProbeUsage = reflectionPropeUsage;
            }            
        }
        #endregion
    }
}
