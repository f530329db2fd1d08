/*
 * Serializable holder for a folder path string with a read-only accessor.
 */
using UnityEngine;

namespace ZalveTec.References
{
    [System.Serializable]
    public class FolderPathRef : CBRef
    {
        [SerializeField]
        private string path;

        public string Path
        {
            get
            {
                return path;
            }
        }
    }
}
