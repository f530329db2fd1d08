/*
 * Applies the parameters as per-renderer property block overrides on a list of renderers, leaving
 * their materials untouched. Start seeds every parameter on all renderers from the first
 * renderer's shared material, using the lookup the base class built in Awake. Each write loops
 * over the renderers and merges the new value into the overrides each one already has. Reads come
 * from the one shared block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Utils
{
    public class MaterialPropertyBlockController : AMaterialController
    {
        #region Nested types
        [Serializable]
        class RendererList : ReorderableList<Renderer> { }
        #endregion

        #region Inspector attributes
        [Header("Renderer")]
        [SerializeField, ReorderableList(false)] private RendererList rendererList = null;
        #endregion

        #region Private attributes
        private Dictionary<string,AMaterialController.Parameter> parametersDict;
        private MaterialPropertyBlock propertyBlock;
        #endregion

        #region Unity lifecycle
        void Start()
        {
            propertyBlock = new MaterialPropertyBlock();
            propertyBlock.Clear();
            // With an empty list nothing is seeded, and the block stays empty.
            if(rendererList.Count > 0)
            {  
                // Get first material of the renderer to copy all properties into. Note: we use shared material so users should be adviced that this is the material preview version     
                var s0Material = rendererList[0].sharedMaterial;
                //overwrie/set parameters
                copyParameter(s0Material);

            }
        } 
        #endregion
 
        #region derived methods
        protected override float getFloatProperty(AMaterialController.Parameter parameter)
        {
            // Reads the shared block, which after a write holds the overrides of the last renderer
            // in the list.
            return propertyBlock.GetFloat(parameter.Name);
        }

        protected override Vector4 getVectorProperty(AMaterialController.Parameter parameter)
        {
            return propertyBlock.GetVector(parameter.Name);
        }

        protected override Color getColorProperty(AMaterialController.Parameter parameter)
        {
            // The color is read as a vector and converted to Color implicitly, component by
            // component.
            return propertyBlock.GetVector(parameter.Name);
        }

        protected override void setFloatProperty(AMaterialController.Parameter parameter, float value)
        {
            foreach(var rendererComponent in rendererList)
            {
                // GetPropertyBlock refills the shared block with this renderer's current
                // overrides, so setting one value and writing the block back keeps its other
                // overrides.
                rendererComponent.GetPropertyBlock(propertyBlock);
                propertyBlock.SetFloat(parameter.Name, value); 
                rendererComponent.SetPropertyBlock(propertyBlock);
            }
        }  

        protected override void setVectorProperty(AMaterialController.Parameter parameter, Vector4 value)
        {
            foreach(var rendererComponent in rendererList)
            {
                rendererComponent.GetPropertyBlock(propertyBlock);
                propertyBlock.SetVector(parameter.Name, value); 
                rendererComponent.SetPropertyBlock(propertyBlock);
            }
        }   

        protected override void setColorProperty(AMaterialController.Parameter parameter, Color value)
        {
            foreach(var rendererComponent in rendererList)
            {
                rendererComponent.GetPropertyBlock(propertyBlock);
                propertyBlock.SetColor(parameter.Name, value);
                rendererComponent.SetPropertyBlock(propertyBlock);
            }
        }  
        #endregion
    }
}
