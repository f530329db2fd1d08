/*
 * Asset holding a list of Timber profiles that TimberSystem.UnlockMultipleTimberProfiles walks to
 * unlock each one in turn.
 */
using ZalveTec.Databases;
using ZalveTec.Utils;
using UnityEngine;
using ZalveTec.Actions;

namespace ZalveTec.Larry
{
    public class TimberProfileBatch : ScriptableObject
    {
        [SerializeField]
        [ReorderableList(false)]
        private TimberProfilesList profilesList;

        public TimberProfilesList GetProfilesList()
        {
            return profilesList;
        }
    }
} // End of Namespace
