/*
 * Holds a choice of camera focus set in the inspector: whether to include the main character, plus
 * an ordered list of character references from the characters database. FocusCharacters unwraps
 * the list entries into plain references once and returns that same list on later reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Databases;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    [Serializable]
    public class LarryCameraFocusTarget
    {
        #region Editor Fields
        [SerializeField] private bool focusMainCharacter;
        [SerializeField] [ReorderableList(dataCanAppend: false, header: "", alwaysIndex: true, displayField: "characterRef")] private FocusCharacterRefList focusCharacterList;
        #endregion

        #region Private Members
        /// <summary>
        /// Filled lazily by FocusCharacters; it has no SerializeField, so each loaded instance
        /// starts with it null.
        /// </summary>
        private IList<CBDatabaseRef> cachedList;
        #endregion

        #region Properties
        public bool FocusMainCharacter
        {
            get { return focusMainCharacter; }
        }
        public IList<CBDatabaseRef> FocusCharacters
        {
            get
            {
                // The list is built only on the first read, so entries edited into
                // focusCharacterList afterwards never appear in the returned list.
                if (cachedList == null) {
                    cachedList = new List<CBDatabaseRef>();

                    int listCount = focusCharacterList.Count;
                    for (int i = 0; i < listCount; ++i) {
                        cachedList.Add(focusCharacterList[i].CharacterRef);
                    }
                }
                return cachedList;
            }
        }
        #endregion

        [Serializable]
        private class FocusCharacterRef
        {
            [SerializeField] [CBDatabaseRefType(typeof(CharactersDatabase))] private CBDatabaseRef characterRef;

            public CBDatabaseRef CharacterRef
            {
                get { return characterRef; }
            }
        }

        [Serializable]
        private class FocusCharacterRefList : ReorderableList<FocusCharacterRef> { }
    }
}
