/*
 * Applies the parameters to one Material by writing to it directly, and puts the material's values
 * back when the component is destroyed. Start stores a copy of the material, and OnDestroy copies
 * that snapshot back, undoing changes made during the run. With no material assigned, reads return
 * fixed defaults and writes do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
namespace ZalveTec.Utils 
{
    public class MaterialController : AMaterialController
    {
        #region Inspector attributes
        [Header("References")]
        [SerializeField] private Material material; // the material attached. ignore change if material already exists. You should use material property block for this
        #endregion

        #region Private attributes 
        [Header("RunTime Data")]
        [SerializeField, ReadOnly] private Material blueprintMaterial = null; //cached material from initializaiton
        private Dictionary<string, object> defaultMaterialValues; //cached default value
        #endregion

        #region Unity lifecycle
        void Start()
        {
            if(material != null)
            {
                // new Material(material) copies the shader and property values at start, which
                // OnDestroy later restores.
                blueprintMaterial = new Material(material);
            }
        } 

        void OnDestroy()
        {
            //reset material
            if(material != null && blueprintMaterial != null)
            {
                // Needed because edits go to the referenced material itself, which other renderers
                // may share, and which in the editor may be an asset whose changes outlast play
                // mode.
                material.CopyPropertiesFromMaterial(blueprintMaterial);
            }
        }
        #endregion
 
        #region derived methods
        protected override float getFloatProperty(AMaterialController.Parameter parameter)
        {
            if(material != null)
            {
                return material.GetFloat(parameter.Name);
            }

            // Without a material the read returns 0, and the base Get accessors still report
            // success because they only check the ID.
            return 0;
        }

        protected override Vector4 getVectorProperty(AMaterialController.Parameter parameter)
        {
            if(material != null)
            {
                return material.GetVector(parameter.Name);
            }

            return Vector4.zero;
        }

        protected override Color getColorProperty(AMaterialController.Parameter parameter)
        {
            if(material != null)
            {
                return material.GetColor(parameter.Name);
            }

            return Color.black;
        }

        protected override void setColorProperty(AMaterialController.Parameter parameter, Color value)
        {
            if(material != null)
            {          
                material.SetColor(parameter.Name, value);
            } 
        }

        protected override void setFloatProperty(AMaterialController.Parameter parameter, float value)
        {
            if(material != null)
            {          
                material.SetFloat(parameter.Name, value);
            } 
        }

        protected override void setVectorProperty(AMaterialController.Parameter parameter, Vector4 value)
        {
            if(material != null)
            {          
                material.SetVector(parameter.Name, value);
            } 
        }

        #endregion
 
    }
}
