/*
 * Fills achievement display widgets when the scene starts. Each list entry pairs an
 * achievements-database reference with an AchievementUI. Awake fetches both systems, then Start
 * looks up each achievement and applies its locked title, description and icon. It switches to the
 * unlocked set when the achievement's unlock pref reads true, then refreshes the localized text.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Settings;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Services
{
    [System.Serializable]
    public class AchievementUIControllerList : ReorderableList<AchievementUIControllerListEntry>
    {
    }

    [System.Serializable]
    public class AchievementUIControllerListEntry
    {
        [CBDatabaseRefType(typeof(AchievementsDatabase))]
        public CBDatabaseRef Ref;
        public AchievementUI UI;
    }

    public class AchievementUIController : MonoBehaviour, CBComponent<AchievementSystem>, CBComponent<PlayerPrefsSystem>
    {
        [SerializeField]
        [ReorderableList(true)]
        private AchievementUIControllerList achievementEntries;
        AchievementSystem achievementSystem;
        private PlayerPrefsSystem playerPrefsSystem;

        /// <summary>
        /// Only the first non-null registration sticks; later calls are ignored.
        /// </summary>
        public void RegisterSystem(AchievementSystem System) {
            if (achievementSystem == null) {
                this.achievementSystem = System;
            }
        }

        public void RegisterSystem(PlayerPrefsSystem System) {
            if (playerPrefsSystem == null) {
                this.playerPrefsSystem = System;
            }
        }

        /// <summary>
        /// Awake runs before Start, so both systems are set before Start reads them.
        /// </summary>
        void Awake() {
            RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            RegisterSystem(SystemManager.GetSystem<AchievementSystem>());
        }

        void Start() {
            foreach (AchievementUIControllerListEntry e in achievementEntries) {
                AchievementsDatabaseEntry entry = achievementSystem.GetAchievement(e.Ref);

                // Locked content is applied first as the default, then overwritten below if the
                // achievement is unlocked.
                e.UI.Title.Key = entry.GetLockedTitle();
                e.UI.Desc.Key = entry.GetLockedDescription();
                e.UI.Icon.sprite = entry.GetLockedIcon();

                // The unlock state is read as a bool from the achievement's unlock pref. A true
                // value selects the unlocked title, description and icon.
                if (playerPrefsSystem.GetBool(entry.GetUnlockedPref())) {
                    e.UI.Title.Key = entry.GetUnlockedTitle();
                    e.UI.Desc.Key = entry.GetUnlockedDescription();
                    e.UI.Icon.sprite = entry.GetUnlockedIcon();
                }

                // Text is refreshed once the final keys are chosen, whichever branch ran. The icon
                // needs no such call.
                e.UI.Title.UpdateText();
                e.UI.Desc.UpdateText();
            }
        }
    }
}
