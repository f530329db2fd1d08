/*
 * Writes the play time into the attached Text as hours, minutes and seconds. This happens only
 * once, in Awake, and the text is not updated afterwards.
 */
using System;
using ZalveTec.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.GlobalState {

    [RequireComponent(typeof(Text))]
    public class DisplayPlaytime : MonoBehaviour, CBComponent<GlobalStateSystem> {


        private Text text;
        private GlobalStateSystem globalsSystem;

        public void RegisterSystem(GlobalStateSystem System) {
            this.globalsSystem = System;
        }


        void Awake() {
            if (this.text == null) {
                this.text = this.gameObject.GetComponent<Text>();
            }

            if (this.globalsSystem == null) {
                this.RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            TimeSpan timespan = TimeSpan.FromSeconds(globalsSystem.GetPlayTime());
            // Hours are floored from TotalHours, so values past a day keep counting up: 90061
            // seconds gives 25h:1m:1s.
            this.text.text = string.Format("{0}h:{1}m:{2}s", Mathf.Floor((float)timespan.TotalHours), timespan.Minutes, timespan.Seconds);
        }
    }
}
