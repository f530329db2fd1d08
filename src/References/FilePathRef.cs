/*
 * Serializable holder for a file path string exposed through a read-only property.
 */
using UnityEngine;

namespace ZalveTec.References
{
    [System.Serializable]
    public class FilePathRef : CBRef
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
