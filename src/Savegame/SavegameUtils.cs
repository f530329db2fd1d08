using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text.RegularExpressions;

namespace ZalveTec.Savegame
{
    public static class SavegameUtils
    {
        public static string SavegameFolder = "savegames";
        /// <summary>
        /// Both extensions are also used to find files on disk, so changing them hides any saves
        /// that already exist.
        /// </summary>
        public static string SavegameFileExtension = "banana";
        public static string MetafileFileExtension = "metabanana";
        /// <summary>
        /// Set by SavegameSystem.Awake.
        /// </summary>
        public static string MountName = string.Empty;
        public static string GamePath
        {
            get
            {
                return Application.persistentDataPath;
            }
        }
        public static string SavegamePath
        {
            get { return GamePath + "/" + SavegameFolder; }
        }

        /// <summary>
        /// Extracts the savegame slot identifier.
        /// </summary>
        /// <returns><c>true</c>, if savegame slot identifier was extracted, <c>false</c> otherwise.</returns>
        /// <param name="filename">Filename.</param>
        /// <param name="id">Identifier.</param>
        public static bool ExtractSavegameSlotId(string filename, out int id)
        {
            // Expects names like "slot_3.metabanana", which gives 3. A name with no '_' makes the
            // index throw, but callers check it with the regex first.
            string idString = filename.Split('_')[1].Split('.')[0];
            return int.TryParse(idString, out id);
        }		

        /// <summary>
        /// Determines whether the specified fileName is existing.
        /// </summary>
        /// <returns><c>true</c> if this instance is existing the specified fileName; otherwise, <c>false</c>.</returns>
        /// <param name="id">File name.</param>
        public static bool IsSavegameExisting(int id)
        {
            // A slot counts only when both its data file and its metafile exist, so a half-written
            // save is not listed.
            return File.Exists(SavegameUtils.GetSavegameMetafilePath(id)) && File.Exists(SavegameUtils.GetSavegameFilePath(id));
        }

        /// <summary>
        /// Gets the save game file path.
        /// </summary>
        /// <returns>The save game file path.</returns>
        /// <param name="id">File name.</param>
        public static string GetSavegameFilePath(int id)
        {
            return string.Format("{0}/slot_{1}.{2}", SavegamePath, id.ToString(),  SavegameFileExtension);
        }

        /// <summary>
        /// Gets the save game file path.
        /// </summary>
        /// <returns>The save game file path.</returns>
        /// <param name="id">File name.</param>
        public static string GetSavegameMetafilePath(int id)
        {
            return string.Format("{0}/slot_{1}.{2}", SavegamePath, id.ToString(), MetafileFileExtension);
        }

        /// <summary>
        /// Writes the file.
        /// </summary>
        /// <returns><c>true</c>, if file was written, <c>false</c> otherwise.</returns>
        /// <param name="path">Path.</param>
        public static bool WriteFile(string path, string content)
        {
            // File.CreateText overwrites any existing file. This returns true whenever no
            // exception is thrown.
            using (StreamWriter sw = File.CreateText(path))
            {
				sw.Write(content);
				sw.Flush();
				sw.Close();
			}

            return true;
        }

        public static bool LoadFile(string path, out string content)
        {
            content = string.Empty;
            if(File.Exists(path))
            {
                StreamReader sr = new StreamReader(path);
                content = sr.ReadToEnd();
                sr.Close();
            }
            
            // An empty file counts as a failure, just like a missing one.
            return !string.IsNullOrEmpty(content);
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <returns><c>true</c>, if file was deleted, <c>false</c> otherwise.</returns>
        public static bool DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            // Returns true even when the file did not exist.
            return true;
        }			

        /// <summary>
        /// Finds the ids of all existing savegames.
        /// </summary>
        /// <returns>The savegame ids.</returns>
        public static List<int> FindExisitingSavegameIds()
        {
            List<int> exisitingIndizes = new List<int>();

            // The '.' in this pattern is not escaped, so it matches any character. IsMatch also
            // matches partial names.
            Regex metaRegex = new Regex("slot_[0-9]+." + MetafileFileExtension);

            // Creates the folder, so the first run returns an empty list and does not throw.
            if (!Directory.Exists(SavegamePath))
                Directory.CreateDirectory(SavegamePath);

            DirectoryInfo dinfo = new DirectoryInfo(SavegamePath);

            //get all banana metafiles
            FileInfo[] metaFiles = dinfo.GetFiles("*." + MetafileFileExtension);
            foreach(var metafile in metaFiles)
            {
                int id;

                // match metafile name
                if (metaRegex.IsMatch(metafile.Name)
                    && ExtractSavegameSlotId(metafile.Name, out id)
                    && SavegameUtils.IsSavegameExisting(id)
                    && !exisitingIndizes.Contains(id))
                {
                    // Ids are returned in the order the directory lists them, and that order is
                    // not sorted.
                    exisitingIndizes.Add(id);
                }
            }
            return exisitingIndizes;
        }
    }
}
