/*
 * One item record: a reference into the text database for its name, plus two sprites, one for
 * inventory buttons and one for the cursor. The inventory view reads the inventory icon when it
 * builds a button.
 */
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Localisation;

namespace ZalveTec.Larry
{
    public class ItemDatabaseEntry : DatabaseEntry
    {
        // ++++++++++++باثق++++++++++++ DATABASE LINKS ++++++++++++بإط++++++++++++ \\
        
        [SerializeField]
        [CBDatabaseRefType(typeof(TextDatabase))]
        public CBDatabaseRef ItemName = null;

        [SerializeField]
        private Sprite inventoryIcon = null;

        [SerializeField]
        private Sprite cursorIcon = null;

        public CBDatabaseRef GetName()
        {
            return ItemName;
        }
        
        public Sprite GetInventoryIcon()
        {
            return inventoryIcon;
        }

        public Sprite GetCursorIcon()
        {
            return cursorIcon;
        }
    }
}
