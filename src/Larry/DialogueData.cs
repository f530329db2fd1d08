/*
 * Stores the options of one dialogue as a ScriptableObject asset. Each DialogueOptionData holds a
 * voice-over subtitle reference and a plain text reference. It also holds bool expressions that
 * decide whether the option is shown and whether it can be chosen, plus exposed action references
 * for the normal and the disabled case.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

using ZalveTec.Databases;
using ZalveTec.Actions;
using ZalveTec.Localisation;
using ZalveTec.Expressions;

namespace ZalveTec.Larry
{
    public class DialogueData : ScriptableObject
    {
        [SerializeField] List<DialogueOptionData> options;

        public List<DialogueOptionData> Options { get { return options; } }
    }

    [System.Serializable]
    public class DialogueOptionData
    {
        [SerializeField] bool isSubtitle = true;
        [SerializeField]
        [CBDatabaseRefType(typeof(VoiceOverDatabase))]
        CBDatabaseRef subtitle;
        [SerializeField]
        [CBDatabaseRefType(typeof(TextDatabase))]
        CBDatabaseRef orText;
        [SerializeField] CBBoolExpressionData isActiveExpression;
        [SerializeField] CBBoolExpressionData isEnabledExpression;
        [SerializeField] ExposedReference<CBBaseAction> action;
        [SerializeField] ExposedReference<CBBaseAction> disabledAction;

        public bool IsSubtitle { get { return isSubtitle; } }
        /// <summary>
        /// isSubtitle decides which of the two references is returned, and the other one is
        /// ignored.
        /// </summary>
        public CBDatabaseRef Text { get { return isSubtitle ? subtitle : orText; } }
        public ExposedReference<CBBaseAction> Action { get { return action; } }
        /// <summary>
        /// Used instead of Action when the option is shown but its enabled expression is false.
        /// </summary>
        public ExposedReference<CBBaseAction> DisabledAction { get { return disabledAction; } }
        public CBBoolExpressionData IsActiveExpression { get { return isActiveExpression; } }
        public CBBoolExpressionData IsEnabledExpression { get { return isEnabledExpression; } }
    }
}
