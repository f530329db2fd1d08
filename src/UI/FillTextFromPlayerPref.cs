/*
 * Shows a player preference, looked up through EntryRef, in the Text component on this object,
 * once a PlayerPrefsSystem is handed in through RegisterSystem.
 */
using ZalveTec.Databases;
using ZalveTec.Settings;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.UI
{
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class FillTextFromPlayerPref : MonoBehaviour, CBComponent<PlayerPrefsSystem>
    {
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        public CBDatabaseRef EntryRef;
        PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System)
        {
            playerPrefsSystem = System;
            Fill();
        }

        private void Fill()
        {
            Variant value = playerPrefsSystem.GetVariant(EntryRef);

            // A null value leaves the current text in place. The text is written only at
            // registration, not when the preference changes later.
            if (value != null)
            {
                Text t = gameObject.GetComponent<Text>();
                t.text = value.ToString();
            }
        }
    }
}
