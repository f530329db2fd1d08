/*
 * Holds fixed captions and symbols for editor interfaces, plus one helper that turns a database
 * reference into the display name of its entry.
 */
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.EditorTools
{
    public static class CBEditorStrings
    {
        public const string MissingText = "*missing*";

        public const string EmptyObject = "[empty]";

        /// <summary>
        /// Operators and Symbols group short glyph strings apart from the word captions.
        /// </summary>
        public static class Operators
        {
            public const string Plus = "+";
        }
        public static class Symbols
        {
            public const string DotCirc = "⊙";
            public const string RightArrow = "➤";
        }

        public const string SearchCaption = "Search";
        public const string SubmitCaption = "Submit";
        public const string SelectButtonCaption = "Select";
        public const string ClearButtonCaption = "Clear";
        public const string Rename = "Rename";

        public const string SelectKeyCaption = "Select Key";
        public const string SelectKeyForCaption = "Select Key for ";
        public const string AddNewKey = "Add New Key";

        public const string DatabaseWindowCaption = "Databases";

        public const string NoItemsInList = "No items in list.";

        public const string Tag = "Tag";
        public const string Tags = "Tags";
        public const string Tools = "Tools";
        public const string Add = "Add";
        public const string AddNewTag = "Add New Tag";

        public const string Keys = "Keys";
        public const string Key = "Key";
        public const string KeyDisplayType = "Key display type";
        public const string KeyDisplayTypePreview = "Preview";
        public const string KeyDisplayTypeName = "Name";
        public const string KeyDisplayTypeId = "ID";

        public const string SearchTypeId = "ID";
        public const string SearchTypeTag = "Tag";

        public const string Entries = "Entries";

        public const string SelectDatabase = "Select Database";
        public const string SaveButton = "Save";

        /// <summary>
        /// Looks up the entry by the reference's KeyId in the database registered for T and returns
        /// its key name. A null reference, or an id with no entry, gives EmptyObject rather than
        /// MissingText.
        /// </summary>
        public static string GetDatabaseEntryName<T>(CBDatabaseRef dbRef) where T : CBBaseDatabase
        {
            if (dbRef != null)
            {
                // The database is chosen by the type T alone; the reference supplies only the key
                // id.
                CBBaseDatabase db = CBDatabaseManager.GetDatabase<T>();
                DatabaseEntry entry = db.GetEntry(dbRef.KeyId);
                if (entry != null)
                {
                    return entry.EntryKey.KeyName;
                }
            }

            return EmptyObject;
        }
    }
}
