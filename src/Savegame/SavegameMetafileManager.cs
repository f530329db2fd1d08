/*
 * Caches the metadata text of every complete savegame slot, keyed by slot id, and fills caller
 * objects from it as JSON. Awake must have created the dictionary before ReadAllMetafiles runs.
 * The savegame system reruns the scan after each successful write, so GetMetaData only sees slots
 * present at the last scan.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Savegame
{
    public class SavegameMetafileManager : MonoBehaviour
    {
        [SerializeField]
        private AMetaDataCreator metaDataCreator;

        private Dictionary<int, string> metafileContentDictionary;

        void Awake()
        {
            metafileContentDictionary = new Dictionary<int, string>();
        }

        /// <summary>
        /// Creates the meta data.
        /// </summary>
        public string CreateMetaData(int id)
        {
            return metaDataCreator.CreateMetaData();
        }

        /// <summary>
        /// Reads all metafiles.
        /// </summary>
        public void ReadAllMetafiles()
        {
            metafileContentDictionary.Clear();
            List<int> folders = SavegameUtils.FindExisitingSavegameIds();
            foreach (var id in folders)
            {
                string metaContent;
                // Missing or empty metafiles are skipped, so such slots have no cached metadata.
                if (SavegameUtils.LoadFile(SavegameUtils.GetSavegameMetafilePath(id), out metaContent))
                {
                    if (!metafileContentDictionary.ContainsKey(id))
                    {
                        metafileContentDictionary.Add(id, metaContent);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the meta data from file.
        /// </summary>
        public void GetMetaData(int id, object data)
        {
            string content;
            if(metafileContentDictionary.TryGetValue(id, out content))
            {
                // Fields absent from the JSON keep their current values in data; an uncached id
                // leaves data untouched.
                JsonUtility.FromJsonOverwrite(content, data);
            }
        }
    }
}
