/*
 * Serializable field type that lets a component point at a bool expression asset and read it
 * through the ExpressionSystem.
 */
using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.Expressions
{
    [System.Serializable]
    public class CBBoolExpressionLink : CBComponent<ExpressionSystem>
    {
        [SerializeField]
        private CBBoolExpressionData expressionData = null;

        /// <summary>
        /// This field is static, so every bool link shares one system reference, and the first
        /// GetValue call fills it.
        /// </summary>
        private static ExpressionSystem expressionSystem;

        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            CBBoolExpressionLink.expressionSystem = expressionSystem;
        }

        /// <summary>
        /// Fetches the system from SystemManager only while the shared field is empty. It throws
        /// ExpressionDataMissingException when no asset is assigned, rather than returning false.
        /// </summary>
        public bool GetValue()
        {
            if (expressionData != null)
            {
                if (expressionSystem == null)
                {
                    RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
                }
                return expressionSystem.Evaluate(expressionData);
            }
            else
            {
                throw new ExpressionDataMissingException();
            }
        }

        /// <summary>
        /// Gives the asset's object name for display, or the literal [empty] when nothing is
        /// assigned.
        /// </summary>
        public string GetExpressionName()
        {
            if (expressionData != null)
            {
                return expressionData.name;
            }
            else
            {
                return "[empty]";
            }
        }
    }
}
