/*
 * Serializable Unter state stored in the savegame: an enabled state that starts disabled and a
 * list of unlocked location ids that starts empty.
 */
using ZalveTec.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Larry
{
    [Serializable]
    public class UnterSystemRuntimeData
    {
        public EnableStateEnum Enabled;
        public List<string> LocationsUnlocked;

        public UnterSystemRuntimeData()
        {
            Enabled = EnableStateEnum.Disable;
            LocationsUnlocked = new List<string>();
        }
    }
}
