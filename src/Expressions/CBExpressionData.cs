/*
 * Base asset for an expression graph. It owns the serialized element list, initializes the
 * elements lazily before the first value read, and deinitializes them on request. It also passes
 * change notices on to the ExpressionSystem. Enumerating the asset yields its elements in list
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Systems;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions {
    public abstract class CBExpressionData : ScriptableObject, IEnumerable<CBExpressionElement>, CBComponent<ExpressionSystem>
    {
        public abstract string ValueToString();

        [SerializeField][ReadOnly]
        private List<CBExpressionElement> elements = new List<CBExpressionElement>();

        /// <summary>
        /// Makes initialize run each element's Initialize only once. It stays set until
        /// DeInitialize clears it, and the next read then initializes the elements again.
        /// </summary>
        private bool initialzed = false;

        /// <summary>
        /// Static, so this reference is shared by every expression asset of every subtype.
        /// </summary>
        protected static ExpressionSystem expressionSystem;

        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            CBExpressionData.expressionSystem = expressionSystem;
        }
        
        protected void initialize()
        {
            if (!initialzed)
            {
                foreach(CBExpressionElement element in elements)
                {
                    element.Initialize();
                }
                initialzed = true;
            }
        }

        public void DeInitialize()
        {
            foreach (CBExpressionElement element in elements)
            {
                element.DeInitialize();
            }
            initialzed = false;
        }

        /// <summary>
        /// Looks up the system from SystemManager on first use, then lets the system fire the
        /// listeners registered for this exact asset.
        /// </summary>
        public void SetExpressionDirty()
        {
            if(expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }
            expressionSystem.ExpressionChanged(this);
        }

        public IEnumerator<CBExpressionElement> GetEnumerator()
        {
            foreach(CBExpressionElement el in elements)
            {
                yield return el;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

    }
}
