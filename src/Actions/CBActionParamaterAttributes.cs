using System;
using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Attribute to indicate that the following field is an action parameter,
    /// and changing it should refresh the action parameter display.
    /// This attribute defines a name for the ActionParameter.
    /// </summary>
    public class CBActionParameterNameAttribute : System.Attribute
    {
        /// <summary>
        /// Display name for a parameter class, for example "Constant Bool".
        /// </summary>
        public readonly string Name;

        public CBActionParameterNameAttribute(string name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// Attribute to indicate that the following field is an action parameter,
    /// and changing it should refresh the action parameter display.
    /// This attributes defines the type of ActionParameter.
    /// </summary>
    public class CBActionParameterTypeAttribute : PropertyAttribute
    {
        /// <summary>
        /// Parameter interface the attributed field expects. The subclasses below each fix it to
        /// one interface.
        /// </summary>
        public readonly Type parameterType;

        public CBActionParameterTypeAttribute(Type parameterType)
        {
            this.parameterType = parameterType;
        }
    }

    /// <summary>
    /// Attribute to indicate that the following field is an action parameter,
    /// and changing it should refresh the action parameter display.
    /// This attribute defines a parameter that returns a Bool value.
    /// </summary>
    public class CBBoolActionParameterAttribute : CBActionParameterTypeAttribute
    {
        /// <summary>
        /// Marks a field whose parameter must provide a bool through CBBoolActionParameter.
        /// </summary>
        public CBBoolActionParameterAttribute() : base(typeof(CBBoolActionParameter))
        {
        }
    }

    /// <summary>
    /// Attribute to indicate that the following field is an action parameter,
    /// and changing it should refresh the action parameter display.
    /// This attribute defines a parameter that returns a Float value.
    /// </summary>
    public class CBFloatActionParameterAttribute : CBActionParameterTypeAttribute
    {
        /// <summary>
        /// Marks a field whose parameter must provide a float through CBFloatActionParameter.
        /// </summary>
        public CBFloatActionParameterAttribute() : base(typeof(CBFloatActionParameter))
        {
        }
    }

    /// <summary>
    /// Attribute to indicate that the following field is an action parameter,
    /// and changing it should refresh the action parameter display.
    /// This attribute defines a parameter that returns an Int value.
    /// </summary>
    public class CBIntActionParameterAttribute : CBActionParameterTypeAttribute
    {
        /// <summary>
        /// Marks a field whose parameter must provide an int through CBIntActionParameter. Both
        /// constant number parameters implement it.
        /// </summary>
        public CBIntActionParameterAttribute() : base(typeof(CBIntActionParameter))
        {
        }
    }

    /// <summary>
    /// Attribute to indicate that the following field is an action parameter,
    /// and changing it should refresh the action parameter display.
    /// This attribute defines a parameter that returns a String value.
    /// </summary>
    public class CBStringActionParameterAttribute : CBActionParameterTypeAttribute
    {
        /// <summary>
        /// Marks a field whose parameter must provide a string through CBStringActionParameter.
        /// </summary>
        public CBStringActionParameterAttribute() : base(typeof(CBStringActionParameter))
        {
        }
    }

    /// <summary>
    /// These helpers return no fallback. Because of the as cast, a null parameter or one without
    /// the matching interface makes the getter call throw NullReferenceException.
    /// </summary>
    public static class CBActionParamaterUtils
    {
        /// <summary>
        /// For a CBConstantFloatParameter this returns the truncated float, because that class
        /// implements the int interface.
        /// </summary>
        public static int TryGetIntValue(CBActionParameter para)
        {
            CBIntActionParameter intPara = para as CBIntActionParameter;
            return intPara.GetIntValue();
        }

        public static bool TryGetBoolValue(CBActionParameter para)
        {
            CBBoolActionParameter boolPara = para as CBBoolActionParameter;
            return boolPara.GetBoolValue();
        }

        public static float TryGetFloatValue(CBActionParameter para)
        {
            CBFloatActionParameter floatPara = para as CBFloatActionParameter;
            return floatPara.GetFloatValue();
        }

        public static string TryGetStringValue(CBActionParameter para)
        {
            CBStringActionParameter stringPara = para as CBStringActionParameter;
            return stringPara.GetStringValue();
        }
    }
}
