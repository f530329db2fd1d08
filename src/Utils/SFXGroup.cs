/*
 * Asset holding a set of clips and handing one out per GetClip call. The order of indices comes
 * from an IntList built from Mode when the asset is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace ZalveTec.Utils
{
    public class SFXGroup : ScriptableObject
    {
        public AudioClip[] Clips;

        public IntListTypeEnum Mode;
        public bool RandomPitch;
        private BaseIntList List;

        public AudioClip GetClip()
        {

            // Returns null when the list is missing, as after OnDisable, or reports no entries.
            if (List == null || List.Size <= 0)
            {
                return null;
            }
            int index = List.Next();
            return Clips[index];
        }

        private void OnEnable()
        {
            // Sized from Clips at enable time; changing Clips afterwards does not rebuild it.
            List = IntListFactory.CreateIntList(Mode, Clips.Length);
        }

        private void OnDisable()
        {
            List = null;
        }

        private void OnDestroy()
        {
            List = null;
        }
    }
}
