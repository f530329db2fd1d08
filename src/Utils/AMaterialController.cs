/*
 * Maps parameter IDs to typed shader properties and lets callers read, write and ease them; where
 * values are stored is left to subclasses through six abstract get and set hooks. Each accessor
 * builds the ID lookup on demand. It then checks that the ID exists and has the requested type
 * before touching a value, and reports failure through a bool or a null enumerator. Easings come
 * as enumerators that either run as coroutines on this component or are stepped by the caller, as
 * the two timeline commands here do from IsDone. The attribute tags string fields that hold a
 * parameter ID of a given type.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
 
#pragma warning disable CS0067

namespace ZalveTec.Utils
{ 
    #region Attributes
    [AttributeUsage(AttributeTargets.Field)]
    public class MaterialControllerParameterAttribute : PropertyAttribute
    { 
        #region atrribtues
        /// <summary>
        /// The ParameterType that the tagged ID field is expected to name.
        /// </summary>
        public readonly AMaterialController.ParameterType parameterType;
        /// <summary>
        /// Name of the field on the same class that holds the controller the ID belongs to, as in
        /// "materialController" below.
        /// </summary>
        public readonly string controllerPropertyName;
        #endregion

        #region lifecycle
        public MaterialControllerParameterAttribute(AMaterialController.ParameterType parameterType, string controllerPropertyName)
        {
            this.parameterType = parameterType;
            this.controllerPropertyName = controllerPropertyName;
        }
        #endregion
    }
    #endregion
    #region Timeline API 

    [ZalveTec.Actions.CBStatementMenuEntry("Material/Ease Material Color")]
    public class EaseMaterialColorCommand : Actions.CBCommand
    { 
        #region Types
         
        #endregion
        #region Inspector attributes
        [SerializeField] private ExposedReference<MaterialPropertyBlockController> materialController;
        MaterialPropertyBlockController resolvedMaterialController = null;
        /// <summary>
        /// Holds a parameter ID, not a shader property name; StartExecution and SkipExecution pass
        /// it to the controller's Color lookups.
        /// </summary>
        [SerializeField,MaterialControllerParameter(AMaterialController.ParameterType.Color, "materialController")] private string parameterID;

        [SerializeField] private Color targetColor;
        [SerializeField] private float duration;
        [SerializeField] private Easing.Type easingType;
        [SerializeField] public bool wait;
        #endregion
        #region Private attributes
        /// <summary>
        /// Null when no easing is running; StartExecution sets it, and FinishExecution and
        /// SkipExecution clear it.
        /// </summary>
        IEnumerator enumerator;
        #endregion

        #region Public methods
        /// <summary>
        /// Must run before StartExecution, which only starts an easing when the controller
        /// resolved.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver) 
        {
            //resolve property
            resolvedMaterialController = materialController.Resolve(resolver);
        } 

        public override bool Wait()
        {
            return wait;
        }
         
        public override bool IsDone()
        {
            // Each call advances the easing one step, so the fade moves at the rate IsDone is
            // polled. With duration 1 and 0.25 s frames, the first four calls set the color at t =
            // 0.25, 0.5, 0.75 and 1 and return false; the fifth call writes targetColor, ends the
            // enumerator and returns true. A missing operation counts as done.
            return enumerator == null || enumerator.MoveNext() == false;
        }

        public override void StartExecution()
        {
            enumerator = null;
            Color initialValue  = new Color();
            // Reading the current color both fetches the start value and confirms the ID names a
            // Color parameter. On failure no easing is set up, and IsDone reports done at once.
            if(resolvedMaterialController != null && resolvedMaterialController.GetColor(this.parameterID, ref initialValue))
            {
                // evaluate current fade value 
                enumerator = resolvedMaterialController.GetEaseColorOperation(this.parameterID, initialValue, this.targetColor, this.duration, this.easingType);
            }
        }

        public override void FinishExecution()
        {
            enumerator = null;
        }

        public override void SkipExecution()
        {
            enumerator = null;
            if(resolvedMaterialController != null)
            {
                // Jumps straight to the target. SetColor returns false and changes nothing when
                // the ID is not a Color parameter.
                resolvedMaterialController.SetColor(this.parameterID, this.targetColor);
            }
        }

        #endregion

        #region Private methods
       #endregion
    }




    [ZalveTec.Actions.CBStatementMenuEntry("Material/Set Float Value")]
    public class EaseMaterialFloatValueCommand : Actions.CBCommand 
    { 
        #region inspector attributes
        [SerializeField] private ExposedReference<MaterialPropertyBlockController> materialController;
        MaterialPropertyBlockController resolvedMaterialController;
        [SerializeField,MaterialControllerParameter(AMaterialController.ParameterType.Float, "materialController")] private string parameterID;
        [SerializeField] private float targetValue;
        [SerializeField] private float duration;
        [SerializeField] private Easing.Type easingType;
        [SerializeField] private bool wait;
        #endregion
        
        #region Private attributes
        IEnumerator operation;
        #endregion

        #region Public methods
        public override void ResolveReferences(IExposedPropertyTable resolver) 
        {
            //resolve property
            resolvedMaterialController = materialController.Resolve(resolver);
        } 

        public override bool Wait()
        {
            return wait;
        }
         
        public override bool IsDone()
        {
            // Same stepping as the color command: each poll advances the float easing one frame.
            return operation == null || operation.MoveNext() == false;
        }

        public override void StartExecution()
        {
            operation = null;
            float initialValue = 0;
            // evaluate current fade value
            if(resolvedMaterialController != null && resolvedMaterialController.GetFloat(this.parameterID, ref initialValue))
            {
                // Eases from the value just read, so a float changed since the scene started is
                // picked up as the start point.
                operation = resolvedMaterialController.GetEaseFloatOperation(this.parameterID, initialValue, this.targetValue, this.duration, this.easingType);
            }
        }

        public override void FinishExecution()
        {
            operation = null;
        }

        public override void SkipExecution()
        {
            operation = null;
            float initialValue = 0;
            // evaluate current fade value
            if(resolvedMaterialController != null && resolvedMaterialController.GetFloat(this.parameterID, ref initialValue))
            {
                // The read just before only checks that the ID names a Float parameter; the value
                // it fetches is not used.
                resolvedMaterialController.SetFloat(this.parameterID, this.targetValue);
            }
        }

        #endregion
   

         #region Private methods
       #endregion
    }
    #endregion
    #region classes

    /// <summary>
    /// A controller for manipulating the per-instance materials of a reference renderer.
    /// </summary>
    public abstract class AMaterialController : MonoBehaviour
    {  
        /// <summary>
        /// Kinds of value a parameter can hold. Accessors and easings refuse IDs whose type differs
        /// from the one asked for.
        /// </summary>
        public enum ParameterType
        {
            Color,
            Float,
            Vector,
        }

        #region Nested types
        [Serializable]
        class ParameterList : ReorderableList<Parameter> { }

        [Serializable]
        public class Parameter
        {
            #region Inspector attributes
            /// <summary>
            /// The key callers pass, separate from the shader property name below.
            /// </summary>
            [SerializeField] private string id;
            [Space, SerializeField] private ParameterType type;
            [SerializeField, Tooltip("Identifier in shader")] private string name;
            #endregion 

            //public getters
            public string ID { get { return id;} }
            public ParameterType Type {get { return type;}}
            public string Name { get{ return name; }}
        }
        #endregion

        #region Inspector attributes
        [Header("Parameters")]
        [SerializeField, ReorderableList(false)] private ParameterList parameters = null; // A map from dictionary key IDs (like CONTENT_COLOR) to shader property names like _Color
        #endregion

        #region Private attributes 
        // The Dictionary for property keys that this widget exposes for manipulation,
        private Dictionary<string, Parameter> parametersDict = null;
        #endregion

        #region Unity lifecycle
        /// <summary>
        /// Builds the lookup on wake. The public accessors also build it, so calls made before
        /// Awake still find their parameters.
        /// </summary>
        void Awake()
        {
           createParameterDict();
        }
        #endregion

        #region Private methods
        void createParameterDict()
        {
            //only create array if not existing already
            if(parametersDict == null)
            {
                parametersDict = new Dictionary<string, Parameter>();
                for (int i = 0, imax = parameters.Count; i < imax; ++i)
                { 
                    var parameter = parameters[i];

                    // Dictionary.Add throws on a repeated ID, so every ID in the list has to be
                    // unique.
                    parametersDict.Add( parameter.ID, parameter);
                }
            }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Storage hooks: subclasses decide where a shader property name is read from and written
        /// to.
        /// </summary>
        abstract protected float getFloatProperty(Parameter parameter);
        abstract protected Vector4 getVectorProperty(Parameter parameter);
        abstract protected Color getColorProperty(Parameter parameter);

        abstract protected void setFloatProperty(Parameter parameter, float value);
        abstract protected void setVectorProperty(Parameter parameter, Vector4 value);
        abstract protected void setColorProperty(Parameter parameter, Color value);


        /// <summary>
        /// Update properties with the values from blueprintMaterial.
        /// </summary>
        protected void copyParameter(Material blueprintMaterial)
        {
            // Takes each parameter's value from the given material by its shader Name and pushes
            // it through the subclass setter.
            foreach(Parameter parameter in parametersDict.Values)
            {
                switch (parameter.Type)
                {
                    case ParameterType.Color:
                        setColorProperty(parameter, blueprintMaterial.GetColor(parameter.Name));
                        break;
                    case ParameterType.Float:
                        setFloatProperty(parameter, blueprintMaterial.GetFloat(parameter.Name));
                        break;
                    case ParameterType.Vector:
                        setVectorProperty(parameter, blueprintMaterial.GetVector(parameter.Name));
                        break;
                }
            }
        }
        #endregion

        #region Public methods  
        //get/set param value
        public bool GetFloat(string parameterId, ref float value)
        {
            createParameterDict();
            Parameter param;
            // A known ID with another type fails like an unknown one, and value is left unchanged
            // when false is returned.
            if(parametersDict.TryGetValue(parameterId, out param) && param.Type == ParameterType.Float)
            {
                value = getFloatProperty(param);
                return true;
            }
            return false;
        }  
        public bool SetFloat(string parameterId, float value)
        {
            createParameterDict();
            Parameter param;
            if(parametersDict.TryGetValue(parameterId, out param) && param.Type == ParameterType.Float)
            {
                setFloatProperty(param, value);
                return true;
            }
            return false;
        }

        public bool GetColor(string parameterId, ref Color value)
        {
            createParameterDict();
            Parameter param;
            if(parametersDict.TryGetValue(parameterId, out param) && param.Type == ParameterType.Color)
            {
                value = getColorProperty(param);
                return true;
            }
            return false;
        }  
        public bool SetColor(string parameterId, Color value)
        {
            createParameterDict();
            Parameter param;
            if(parametersDict.TryGetValue(parameterId, out param) && param.Type == ParameterType.Color)
            {
                setColorProperty(param, value);
                return true;
            }
            return false;
        }

        public bool GetVector(string parameterId, ref Vector4 value)
        {
            createParameterDict();
            Parameter param;
            if(parametersDict.TryGetValue(parameterId, out param) && param.Type == ParameterType.Vector)
            {
                value = getVectorProperty(param);
                return true;
            }
            return false;
        }  
        public bool SetVector(string parameterId, Vector4 value)
        {
            createParameterDict();
            Parameter param;
            if(parametersDict.TryGetValue(parameterId, out param) && param.Type == ParameterType.Vector)
            {
                setVectorProperty(param, value);
                return true;
            }
            return false;
        }
 
        /**operations */
        public void EaseFloatParameter(string parameterId, float startValue, float endValue, float duration, Easing.Type easingType = Easing.Type.Linear)
        {
            // Runs the easing as a coroutine on this component; an unknown or mistyped ID starts
            // nothing.
            IEnumerator operation = GetEaseFloatOperation(parameterId, startValue, endValue, duration, easingType);
            if (operation != null)
            { 
                StartCoroutine(operation);
            }
        }

        public void EaseColorParameter(string parameterId, Color startValue, Color endValue, float duration, Easing.Type easingType = Easing.Type.Linear)
        {
            IEnumerator operation = GetEaseColorOperation(parameterId, startValue, endValue, duration, easingType);
            if (operation != null)
            { 
                StartCoroutine(operation);
            }
        }

        public void EaseVectorOperation(string parameterId, Vector4 startValue, Vector4 endValue, float duration, Easing.Type easingType = Easing.Type.Linear)
        {
            IEnumerator operation = GetEaseVectorOperation(parameterId, startValue, endValue, duration, easingType);
            if (operation != null)
            { 
                StartCoroutine(operation);
            }
        }


        /// start an easing that can be yieldedd  inside the timeline
        public IEnumerator GetEaseFloatOperation(string paramterId, float startValue, float endValue, float duration, Easing.Type easingType = Easing.Type.Linear)
        {
            createParameterDict();
            Parameter param;
            if(parametersDict.TryGetValue(paramterId, out param) && param.Type == ParameterType.Float)
            {
                // Easing.GetFunction turns the enum into the function the enumerator calls on
                // every step.
                return easeFloat(param, startValue, endValue, duration, Easing.GetFunction(easingType));
            }
            // Null tells callers, such as the commands above, that the ID is unknown or mistyped.
            return null;
        }

        public IEnumerator GetEaseColorOperation(string parameterId, Color startValue, Color endValue, float duration, Easing.Type easingType = Easing.Type.Linear)
        {
            createParameterDict();
            Parameter param;
            if(parametersDict.TryGetValue(parameterId, out param) && param.Type == ParameterType.Color)
            {
                return easeColor(param, startValue, endValue, duration, Easing.GetFunction(easingType));
            }
            return null;
        }

        public IEnumerator GetEaseVectorOperation(string parameterId, Vector4 startValue, Vector4 endValue, float duration, Easing.Type easingType = Easing.Type.Linear)
        {
            createParameterDict();
            Parameter param;
            if(parametersDict.TryGetValue(parameterId, out param) && param.Type == ParameterType.Vector)
            {
                return easeVector(param, startValue, endValue, duration, Easing.GetFunction(easingType));
            }
            return null;
        }

        #endregion
 
        #region Enumerator
        /// Core method for easing the float parameter.
        IEnumerator easeFloat(Parameter parameter, float startValue, float endValue, float duration, Easing.Function easingFunc)
        {
            // Set value for duration of tween
            setFloatProperty(parameter, startValue); 
            // With zero or negative duration no frame is waited: the first step writes the start
            // value, then the end value, and the enumerator ends.
            if(duration > 0)
            {
                float t = 0;
                while(t < duration)
                {
                    // t can pass duration on the last frame: with a duration of 1, t at 0.9 plus a
                    // 0.2 s frame gives 1.1, so the ratio handed to the easing can exceed 1. The
                    // write after the loop then snaps to the exact end value.
                    t += Time.deltaTime;
                    // The float path passes start and end to the easing function directly, while
                    // the color and vector paths ask it for a 0..1 factor and lerp.
                    setFloatProperty(parameter, easingFunc(startValue, endValue, t / duration));
                    //wait one frame
                    yield return null;
                }
            } 

            // Finish setting tweened value
            setFloatProperty(parameter, endValue);
        }


        IEnumerator easeColor(Parameter parameter, Color startValue, Color endValue, float duration, Easing.Function easingFunc)
        {
            // Set value for duration of tween
            setColorProperty(parameter, startValue);
            if(duration > 0)
            {
                float t = 0;
                while(t < duration)
                {
                    t += Time.deltaTime;
                    // LerpUnclamped keeps any factor the easing returns outside 0..1 instead of
                    // clipping it at the ends.
                    setColorProperty(parameter, Color.LerpUnclamped(startValue, endValue, easingFunc(0, 1, t / duration)));
                    
                    //wait one frame
                    yield return null;
                }
            } 
            // Finish setting tweened value
            setColorProperty(parameter, endValue);
        }

        IEnumerator easeVector(Parameter parameter, Vector4 startValue, Vector4 endValue, float duration, Easing.Function easingFunc)
        {
            // Set value for duration of tween
            setVectorProperty(parameter, startValue);
            if(duration > 0)
            {
                float t = 0;
                while(t < duration)
                {
                    t += Time.deltaTime;
                    // Same scheme as for colors, applied per vector component.
                    setVectorProperty(parameter, Vector4.LerpUnclamped(startValue, endValue, easingFunc(0, 1, t / duration)));
                    
                    //wait one frame
                    yield return null;
                }
            } 
            // Finish setting tweened value
            setVectorProperty(parameter, endValue);
        }
        #endregion
    }
    #endregion
}
