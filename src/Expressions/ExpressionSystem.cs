/*
 * Scene system that evaluates expression assets and keeps, for each asset, an event of change
 * listeners. Assets call ExpressionChanged through SetExpressionDirty, and only the listeners
 * registered for that asset are fired. The attributes need a SystemManager on the same object and
 * allow one ExpressionSystem there.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalveTec.Systems;

namespace ZalveTec.Expressions
{
    [DisallowMultipleComponent][RequireComponent(typeof(SystemManager))]
    public class ExpressionSystem : CBSystem
    {
        /// <summary>
        /// Created lazily. An asset has an entry only while it has at least one listener.
        /// </summary>
        Dictionary<CBExpressionData, ExpressionChangedEvent> expressionEvents;

        public void RegisterExpressionChangedCallback(CBExpressionData expression, ExpressionChangedEvent.ExpressionChangedDelegate callback)
        {
            // The first registration on any asset creates the dictionary. The first registration
            // on a given asset creates its event object.
            if (expressionEvents == null)
            {
                expressionEvents = new Dictionary<CBExpressionData, ExpressionChangedEvent>();
            }

            ExpressionChangedEvent expressionChangedEvent = null;
            if (!expressionEvents.TryGetValue(expression, out expressionChangedEvent))
            {
                expressionChangedEvent = new ExpressionChangedEvent();
                expressionEvents.Add(expression, expressionChangedEvent);
            }

            // Adds the callback through the event type's own += operator, so registering twice
            // goes through that operator twice.
            expressionChangedEvent += callback;
        }

        public void DeregisterExpressionChangedCallback(CBExpressionData expression, ExpressionChangedEvent.ExpressionChangedDelegate callback)
        {
            // The dictionary is created here only so the lookup below can run. Deregistering from
            // an asset with no entry does nothing.
            if (expressionEvents == null)
            {
                expressionEvents = new Dictionary<CBExpressionData, ExpressionChangedEvent>();
            }

            ExpressionChangedEvent expressionChangedEvent = null;
            if (expressionEvents.TryGetValue(expression, out expressionChangedEvent))
            {
                expressionChangedEvent -= callback;
                // When the last listener is removed, the asset's entry is dropped, so a later
                // ExpressionChanged call on it finds nothing to fire.
                if (expressionChangedEvent.GetListenerCount() == 0)
                {
                    expressionEvents.Remove(expression);
                }
            }
        }

        public void ExpressionChanged(CBExpressionData expression)
        {
            // Does nothing if no callbacks were ever registered, or none are left for this asset.
            if (expressionEvents != null)
            {
                if (expressionEvents.ContainsKey(expression))
                {
                    expressionEvents[expression].FireEvent();
                }
            }
        }

        /// <summary>
        /// Each Evaluate overload forwards to the asset's typed GetValue. The links pick the
        /// overload from their field's type.
        /// </summary>
        public bool Evaluate(CBBoolExpressionData data)
        {
            return data.GetValue();
        }

        public int Evaluate(CBIntExpressionData data)
        {
            return data.GetValue();
        }

        public float Evaluate(CBFloatExpressionData data)
        {
            return data.GetValue();
        }

        public string Evaluate(CBStringExpressionData data)
        {
            return data.GetValue();
        }


    }

}
