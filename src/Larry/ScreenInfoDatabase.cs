/*
 * Holds screen descriptions, each linked to a Unity scene, and finds them by scene name. Lookups
 * scan the entries in order and compare each linked scene's name. When several screens share one
 * scene, the single-result lookups return the first match, while GetScreenNamesForCurrentScene
 * returns the keys of all of them. Entries expose their serialized settings through getters. The
 * walkmap, tintmap, bounds, position and enter-action values are kept as plain strings and string
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZalveTec.Databases;
using ZalveTec.References;
using ZalveTec.Localisation;

namespace ZalveTec.Larry
{
	[CBDatabasePath("Screens", "ScreenInfoDatabase")]
	[CBDatabaseMenuEntry("Screens/Screen Info")]
	public class ScreenInfoDatabase : CBDatabase<ScreenInfoDatabaseEntry>
    {
        /// <summary>
        /// Returns the first entry whose linked scene matches the active scene's name, or null when
        /// none does.
        /// </summary>
        public ScreenInfoDatabaseEntry GetScreenInfoForCurrentScene()
        {
            ScreenInfoDatabaseEntry sdbEntry = null;
            string sceneName = SceneManager.GetActiveScene().name;
            foreach (var entry in entries)
            {
                if (entry.GetLinkedSceneName() == sceneName)
                {
                    sdbEntry = entry;
                    break;
                }
            }

            return sdbEntry;
        }

        /// <summary>
        /// Matches the argument against each entry's linked scene name, not against its entry key,
        /// and returns the first hit or null.
        /// </summary>
        public ScreenInfoDatabaseEntry GetEntryByName(string name)
        {
            ScreenInfoDatabaseEntry sdbEntry = null;
            foreach (var entry in entries)
            {
                if (entry.GetLinkedSceneName() == name)
                {
                    sdbEntry = entry;
                    break;
                }
            }

            return sdbEntry;
        }

        /// <summary>
        /// Retrieves a list of all screen names (IDs) in the current scene.
        /// </summary>
        public List<string> GetScreenNamesForCurrentScene()
        {
            List<string> screenNames = new List<string>();
            string sceneName = SceneManager.GetActiveScene().name;
            foreach (var entry in entries)
            {
                if (entry.GetLinkedSceneName() == sceneName)
                {
                    // Adds the entry's key name, so the result lists screen keys rather than scene
                    // names. It is empty when no entry links to the active scene.
                    screenNames.Add(entry.EntryKey.KeyName);
                }
            }

            return screenNames;
        }
    }

	public class ScreenInfoDatabaseEntry : DatabaseEntry
	{
        [SerializeField] private SceneRef linkedScene;
        [SerializeField] [CBDatabaseRefType(typeof(BackgroundMusicDatabase))] private CBDatabaseRef defaultBackgroundMusic;
        [SerializeField] private Sprite thumbnailSprite;
        [SerializeField] [CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef screenNameReference;
        /// <summary>
        /// These fields are serialized but hidden from Unity's default inspector.
        /// </summary>
        [SerializeField, HideInInspector] private string defaultWalkmap;
        [SerializeField, HideInInspector] private List<string> walkmapList;
        [SerializeField, HideInInspector] private string defaultTintmap;
        [SerializeField, HideInInspector] private List<string> tintmapList;
        [SerializeField, HideInInspector] private string defaultScreenBounds;
        [SerializeField, HideInInspector] private List<string> screenBoundsList;
        [SerializeField, HideInInspector] private List<string> positionList;
        [SerializeField, HideInInspector] private List<string> enterActionList;

        public string GetLinkedSceneName()
        {
            return linkedScene.SceneName;
        }
        
        public CBDatabaseRef GetBackgroundMusic()
        {
            return defaultBackgroundMusic;
        }

        public Sprite GetThumbnail()
        {
            return thumbnailSprite;
        }

        public CBDatabaseRef GetScreenNameReference()
        {
            return screenNameReference;
        }
        
        public string DefaultWalkmap { get { return defaultWalkmap; } }
        /// <summary>
        /// Returns the stored list itself, not a copy, so changes made by the caller change this
        /// entry. The same holds for the other list getters below.
        /// </summary>
        public List<string> GetWalkmapList()
        {
            return walkmapList;
        }
        
        public string DefaultTintmap { get { return defaultTintmap; } }
        public List<string> GetTintmapList()
        {
            return tintmapList;
        }
        
        public string DefaultBounds { get { return defaultScreenBounds; } }
        public List<string> GetBoundsList()
        {
            return screenBoundsList;
        }

        public List<string> GetPositionList()
        {
            return positionList;
        }
        
        public List<string> GetEnterActionList()
        {
            return enterActionList;
        }
	}
}
