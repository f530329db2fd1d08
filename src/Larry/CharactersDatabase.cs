/*
 * Database of characters. Each entry holds the character's display name, inventory, default outfit
 * and snoop, screen position, default walk sounds and text color, all exposed through read-only
 * getters.
 */
using UnityEngine;



using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Utils;
using ZalveTec.Expressions;
using ZalveTec.StyleDef;


namespace ZalveTec.Larry
{
    [CBDatabasePath("Characters", "CharactersDatabase")]
    [CBDatabaseMenuEntry("Characters/Characters")]
    public class CharactersDatabase : CBDatabase<CharactersDatabaseEntry>
    {

    }

    public class CharactersDatabaseEntry : DatabaseEntry
    {
        #region Private serialized properties

        [SerializeField]
        private CBStringExpressionLink characterName;

        [SerializeField]
        [CBDatabaseRefType(typeof(InventoryDatabase))]
        private CBDatabaseRef inventory;

        /// <summary>
        /// A key into CharacterOutfitDatabase, the same kind of key that
        /// CharacterComponent.SetOutfit takes.
        /// </summary>
        [SerializeField]
        [CBDatabaseRefType(typeof(CharacterOutfitDatabase))]
        private CBDatabaseRef defaultOutfit;

        [SerializeField]
        [CBDatabaseRefType(typeof(SnoopDatabase))]
        private CBDatabaseRef defaultSnoop;

        [SerializeField]
        private ScreenPositionRef position;

        [SerializeField]
        private SFXGroup defaultWalksounds;


        [SerializeField]
        [CBDatabaseRefType(typeof(ColorsDatabase))]
        private CBDatabaseRef textColor;


        #endregion


        #region Public properties

        /// <summary>
        /// Calls GetValue on the expression link on every read instead of caching the name.
        /// </summary>
        public string CharacterName
        {
            get { return characterName.GetValue(); }
        }
        #endregion

        #region Database entry methods

        public CBDatabaseRef GetInventory()
        {
            return inventory;
        }

        public CBDatabaseRef GetDefaultOutfit()
        {
            return defaultOutfit;
        }

        public CBDatabaseRef GetDefaultSnoop()
        {
            return defaultSnoop;
        }

        public ScreenPositionRef GetPosition()
        {
            return position;
        }

        public SFXGroup GetDefaultWalksounds()
        {
            return defaultWalksounds;
        }

        public CBDatabaseRef GetTextColor()
        {
            return textColor;
        }

        #endregion
    }
}
