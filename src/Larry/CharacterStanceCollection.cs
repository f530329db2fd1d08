/*
 * Holds a character's stances and the transitions between them, and answers two queries by stance
 * identifier: the animation collection a stance uses, and the transition from one stance to
 * another. Each query builds its dictionary from the serialized list on first use and never
 * rebuilds it. When identifiers repeat, the first entry in list order wins.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace ZalveTec.Larry
{
    public class CharacterStanceCollection : MonoBehaviour
    {
        [Serializable]
        public class CharacterStanceList : ZalveTec.Utils.ReorderableList<CharacterStance> { }

        [Serializable]
        public class CharacterStanceTransitionList : ZalveTec.Utils.ReorderableList<CharacterStanceTransition> { }

        [SerializeField, ZalveTec.Utils.ReorderableListAttribute(true, "Name")]
        private CharacterStanceList stances;

        [SerializeField, ZalveTec.Utils.ReorderableListAttribute(true, "displayName")]
        private CharacterStanceTransitionList transitions;
        
        private Dictionary<string, CharacterStance> stanceDict;
        /// <summary>
        /// Two levels: start stance identifier → (target stance identifier → transition).
        /// </summary>
        private Dictionary<string, Dictionary<string, CharacterStanceTransition>> transitionDict;
        
        private void createStanceDict()
        {
            if (this.stanceDict == null)
            {
                this.stanceDict = new Dictionary<string, CharacterStance>();
                foreach (var stance in this.stances)
                {
                    if (!this.stanceDict.ContainsKey(stance.Identifier))
                    {
                        this.stanceDict.Add(stance.Identifier, stance);
                    }
                }
            }
        }

        /// <summary>
        /// Example: transitions [A→B, A→C, A→B'] give {A: {B: A→B, C: A→C}}, and the later A→B' is
        /// dropped.
        /// </summary>
        private void createTransitionDict()
        {
            if(this.transitionDict == null)
            {
                this.transitionDict = new Dictionary<string, Dictionary<string, CharacterStanceTransition>>();
                foreach(var transition in this.transitions)
                {
                    Dictionary<string, CharacterStanceTransition> targetDict;
                    if (!this.transitionDict.TryGetValue(transition.StartStance.Identifier, out targetDict))
                    {
                        targetDict = new Dictionary<string, CharacterStanceTransition>();
                        this.transitionDict.Add(transition.StartStance.Identifier, targetDict);
                    }

                    if (!targetDict.ContainsKey(transition.TargetStance.Identifier))
                    {
                        targetDict.Add(transition.TargetStance.Identifier, transition);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true whenever the stance identifier is known, even if that stance's
        /// AnimationCollection is unassigned.
        /// </summary>
        public bool TryGetAnimationCollection(CharacterStanceReference stanceReference, out CharacterAnimationCollection animationCollection)
        {
            this.createStanceDict();

            CharacterStance stance;
            if(this.stanceDict.TryGetValue(stanceReference.Identifier, out stance))
            {
                animationCollection = stance.AnimationCollection;
                return true;
            }

            animationCollection = null;
            return false;
        }

        /// <summary>
        /// Transitions are directional: a stored A→B does not answer a query for B→A. A missing
        /// start or target returns false with a null transition.
        /// </summary>
        public bool TryGetTransition(CharacterStanceReference currentStanceReference, CharacterStanceReference targetStanceReference, out CharacterStanceTransition transition)
        {
            this.createTransitionDict();

            Dictionary<string, CharacterStanceTransition> targetDict;
            if(this.transitionDict.TryGetValue(currentStanceReference.Identifier, out targetDict))
            {
                // Assigned first because the && can short-circuit before TryGetValue runs, and an
                // out parameter must be assigned on every path.
                transition = null;
                return targetDict != null && targetDict.TryGetValue(targetStanceReference.Identifier, out transition);
            }

            transition = null;
            return false;
        }
    }
}
