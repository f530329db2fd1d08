/*
 * A ScriptableObject that holds an action's ordered statement list, read-only in the inspector and
 * returned by reference, so callers share the same list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Actions
{
    public class CBActionStatements : ScriptableObject
    {
        [SerializeField,ReadOnly]
        private List<CBActionStatement> statements = new List<CBActionStatement>();

        public List<CBActionStatement> Statements
        {
            get {   return statements;  }
        }
    }
}
