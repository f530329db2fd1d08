/*
 * Checks that changing player prefs unlocks achievements once, saves them to PlayerPrefs and
 * reports progress, and that the achievement system merges its state with Steam and GOG Galaxy in
 * both directions. Each test gets a freshly booted system set, with Steam and Galaxy state reset
 * and every later log message collected in logs. Helpers run action JSON through the action system
 * for three frames, build scene objects whose fields are filled before they wake, and read or
 * write fields by reflection. The unlock tests work through PlayerPrefsSystem on the Dummy
 * backend; the backend tests preset Steam or Galaxy values and check which side wins.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Galaxy.Api;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.GOG;
using ZalveTec.Localisation;
using ZalveTec.Services;
using ZalveTec.Settings;
using ZalveTec.Steam;
using ZalveTec.Systems;

namespace Game.Tests
{
    /// <summary>A booted player with the achievement system on its Dummy backend, fresh Steam and Galaxy stand-ins, and the log recorded.</summary>
    public abstract class AchievementTest : GameTest
    {
        /// <summary>
        /// Single-quoted JSON mapping the three achievement keys to the IDs the Steam and GOG
        /// handlers use; the log lines and the Steam and Galaxy calls below use the same IDs.
        /// </summary>
        protected const string BackendIDs = "{'achievementIDs':[{'Key':'achievement-barfly','BackendID':'ACH_BAR_FLY'},{'Key':'achievement-regular','BackendID':'ACH_REGULAR'},{'Key':'achievement-small-talk','BackendID':'ACH_SMALL_TALK'}]}";
        /// <summary>
        /// FoundBar unlocks barfly, Drinks is the regular count, TalkedPi and TalkedBartender are
        /// the two small-talk bits, and the last three hold each achievement's unlocked state, as
        /// the tests below assert.
        /// </summary>
        protected static readonly CBDatabaseRef FoundBar = new CBDatabaseRef("pref-found-bar"), Drinks = new CBDatabaseRef("pref-drinks-ordered"),
            TalkedPi = new CBDatabaseRef("pref-talked-pi"), TalkedBartender = new CBDatabaseRef("pref-talked-bartender"),
            BarFly = new CBDatabaseRef("pref-achievement-barfly"), Regular = new CBDatabaseRef("pref-achievement-regular"), SmallTalk = new CBDatabaseRef("pref-achievement-small-talk");

        protected readonly List<string> logs = new List<string>();
        protected readonly PlayerPrefsSystem prefs;
        protected readonly AchievementSystem achievements;

        protected AchievementTest()
        {
            SteamUserStats.Reset();
            GalaxyInstance.Reset();
            BootSystems();
            Engine.RunFrame();
            // Subscribed only after the boot and first frame, so messages logged by those are not
            // in logs.
            Application.logMessageReceived += (condition, stack, type) => logs.Add(condition);
            prefs = SystemManager.GetSystem<PlayerPrefsSystem>();
            achievements = SystemManager.GetSystem<AchievementSystem>();
        }

        /// <summary>Runs the statements as an action started through the action system.</summary>
        protected static void Run(string statements)
        {
            SystemManager.GetSystem<ActionSystem>().StartAction(Action(statements));
            // Asserts that follow see only what the action has done within these three frames.
            Engine.RunFrames(3);
        }

        /// <summary>A scene object whose component gets the scene's references while inactive, then wakes.</summary>
        protected static T Placed<T>(string name, Action<T> setup, GameObject parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            // Kept inactive so setup can fill the component's fields before its Awake and OnEnable
            // run at SetActive(true).
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            setup(component);
            go.SetActive(true);
            return component;
        }

        /// <summary>
        /// Reads, and first writes when value is not null, an instance field by name on the
        /// target's runtime type; a null value is never written, private fields of base classes are
        /// not found, and an unknown name leaves info null so the call throws
        /// NullReferenceException.
        /// </summary>
        protected static object Field(object target, string name, object value = null)
        {
            FieldInfo info = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (value != null)
            {
                info.SetValue(target, value);
            }
            return info.GetValue(target);
        }
    }

    public class AchievementUnlockTests : AchievementTest
    {
        [Fact]
        public void PrefChangesUnlockSimpleCountAndBitfieldAchievementsOnceSaveThemAndSendThemToTheBackend()
        {
            List<string> unlocked = new List<string>();
            achievements.AchievementUnlockedEvent += a => unlocked.Add(a.KeyId);

            // One flag unlocks barfly at once: the pref, its PlayerPrefs copy and the backend log
            // line all appear without running a frame.
            prefs.SetBool(FoundBar, true);
            Assert.True(prefs.GetBool(BarFly));
            Assert.Equal(1, PlayerPrefs.GetInt("pref-achievement-barfly"));
            Assert.Contains("Send Unlocked State [Achievement: ACH_BAR_FLY]", logs);

            // Two drinks and one of the two talks fall short of both goals, and the drinks pref is
            // not in PlayerPrefs yet although the barfly unlock is.
            prefs.SetInt(Drinks, 2);
            prefs.SetBool(TalkedPi, true);
            Assert.False(prefs.GetBool(Regular));
            Assert.False(prefs.GetBool(SmallTalk));
            Assert.Equal(0, PlayerPrefs.GetInt("pref-drinks-ordered"));

            prefs.SetInt(Drinks, 3);
            prefs.SetBool(TalkedBartender, true);
            // Setting FoundBar again must not raise a second barfly event; the expected list below
            // has each key once, in unlock order.
            prefs.SetBool(FoundBar, true);

            Assert.True(prefs.GetBool(Regular));
            Assert.True(prefs.GetBool(SmallTalk));
            Assert.Equal(1, PlayerPrefs.GetInt("pref-achievement-small-talk"));
            // Count 3 is the drinks pref; bitfield 11 has one digit per talk flag, both set.
            Assert.Contains("Send Count State [Achievement: ACH_REGULAR, Count: 3]", logs);
            Assert.Contains("Send Bitfield State [Achievement: ACH_SMALL_TALK, Bitfield: 11]", logs);
            Assert.Equal(new[] { "achievement-barfly", "achievement-regular", "achievement-small-talk" }, unlocked.ToArray());
        }

        [Fact]
        public void ARestartAfterAnUnlockKeepsAChangedVolume()
        {
            CBDatabaseRef music = new CBDatabaseRef("pref-music-volume");
            prefs.SetFloat(music, 0.4f);
            // Eight drinks passes the regular goal of 3, so the saved prefs hold an unlock as well
            // as the 0.4 volume.
            prefs.SetInt(Drinks, 8);
            prefs.SavePlayerPrefs();

            // A second boot on the same DataPath after Engine.Reset must load both the unlock and
            // the volume from what SavePlayerPrefs wrote.
            Engine.Reset();
            Engine.SetDataPath(DataPath);
            BootSystems();
            PlayerPrefsSystem restarted = SystemManager.GetSystem<PlayerPrefsSystem>();
            restarted.LoadPlayerPrefs();

            Assert.True(restarted.GetBool(Regular));
            Assert.Equal(0.4f, restarted.GetFloat(music));
        }

        [Fact]
        public void UpdateBackendCommandSendsProgressAndSynchCommandMergesTheBackendStateByMaxAndOrThenPushesItBack()
        {
            prefs.SetInt(Drinks, 2);
            prefs.SetBool(TalkedPi, true);
            // Progress that unlocks nothing is not sent by itself; only the command below sends
            // it.
            Assert.DoesNotContain(logs, l => l.StartsWith("Send Count State"));

            Run("[{'$type':'ZalveTec.Services.UpdateBackendAchievementsCommand'}]");
            // Bitfield 10 has TalkedPi in the first digit and TalkedBartender, still false, in the
            // second.
            Assert.Contains("Send Count State [Achievement: ACH_REGULAR, Count: 2]", logs);
            Assert.Contains("Send Bitfield State [Achievement: ACH_SMALL_TALK, Bitfield: 10]", logs);

            AAchievementBackendHandler backend = Resources.Load<AAchievementBackendHandler>("Services/Achievements/DummyAchievementBackend");
            AchievementBackendState count, bitfield;
            backend.GetAchievementStateByKey("achievement-regular", out count);
            backend.GetAchievementStateByKey("achievement-small-talk", out bitfield);
            // The backend is given a lower count, 1, and only the second bit, 01, before the sync.
            count.CountValue = 1;
            bitfield.BitfieldValue = "01";
            logs.Clear();

            // The sync keeps the higher count, max(2, 1) = 2, so Regular stays locked, and ORs the
            // bits, 10 | 01 = 11, which sets TalkedBartender and unlocks SmallTalk; the merged
            // values are then sent back.
            Run("[{'$type':'ZalveTec.Services.SynchAchievementsCommand'}]");

            Assert.Equal(2, prefs.GetInt(Drinks));
            Assert.False(prefs.GetBool(Regular));
            Assert.True(prefs.GetBool(TalkedPi) && prefs.GetBool(TalkedBartender));
            Assert.True(prefs.GetBool(SmallTalk));
            Assert.Contains("Send Count State [Achievement: ACH_REGULAR, Count: 2]", logs);
            Assert.Contains("Send Bitfield State [Achievement: ACH_SMALL_TALK, Bitfield: 11]", logs);
        }

        [Fact]
        public void ExecuteOnAchievementUnlockedStartsItsActionOnAnUnlock()
        {
            CBAction action = Action("[{'$type':'ZalveTec.Actions.CBLogCommand','message':{'$type':'ZalveTec.Actions.CBConstantStringParameter','constValue':'trophy'}}]");
            // The logging action is written into the component's action field before it wakes.
            Placed<ExecuteOnAchievementUnlocked>("Trophy", t => Field(t, "action", action));

            // One drink unlocks nothing, so no trophy; three drinks unlock regular and, within
            // three frames, its action logs trophy.
            prefs.SetInt(Drinks, 1);
            Engine.RunFrames(3);
            Assert.DoesNotContain("trophy", logs);

            prefs.SetInt(Drinks, 3);
            Engine.RunFrames(3);
            Assert.Contains("trophy", logs);
        }

        [Fact]
        public void AchievementUIControllerShowsLockedAndUnlockedTitlesDescriptionsAndIcons()
        {
            prefs.SetBool(FoundBar, true);
            GameObject panel = new GameObject("Achievements");
            panel.SetActive(false);
            AchievementUIController controller = panel.AddComponent<AchievementUIController>();
            // Field with no value only reads, so this is the controller's own list, filled while
            // the panel is still inactive.
            AchievementUIControllerList entries = (AchievementUIControllerList)Field(controller, "achievementEntries");
            AchievementUI barFly = widget("BarFly", panel), regular = widget("Regular", panel);
            entries.Add(new AchievementUIControllerListEntry { Ref = new CBDatabaseRef("achievement-barfly"), UI = barFly });
            entries.Add(new AchievementUIControllerListEntry { Ref = new CBDatabaseRef("achievement-regular"), UI = regular });
            panel.SetActive(true);
            Engine.RunFrame();

            // Barfly, unlocked at the start of the test, shows its own texts and icon; regular
            // stays locked and shows the locked texts and icon.
            Assert.Equal("Bar Fly", barFly.Title.GetComponent<Text>().text);
            Assert.Equal("You found the bar on the pier.", barFly.Desc.GetComponent<Text>().text);
            Assert.Equal("AchievementBarFly", barFly.Icon.sprite.name);
            Assert.Equal("Locked achievement", regular.Title.GetComponent<Text>().text);
            Assert.Equal("Keep playing to find out.", regular.Desc.GetComponent<Text>().text);
            Assert.Equal("AchievementLocked", regular.Icon.sprite.name);
        }

        private static AchievementUI widget(string name, GameObject panel)
        {
            return Placed<AchievementUI>(name, ui =>
            {
                // Each Text is added in setup, before its object is activated, so it is already
                // there when the LocalisedUIText wakes.
                ui.Title = Placed<LocalisedUIText>("Title", t => t.gameObject.AddComponent<Text>(), ui.gameObject);
                ui.Desc = Placed<LocalisedUIText>("Desc", t => t.gameObject.AddComponent<Text>(), ui.gameObject);
                ui.Icon = Placed<Image>("Icon", i => { }, ui.gameObject);
            }, panel);
        }
    }

    public class AchievementBackendTests : AchievementTest
    {
        [Fact]
        public void SteamHandlerReadsBackUnlockCountAndBitfieldOnTheNextFrameAndSendsProgress()
        {
            // Steam starts ahead with barfly unlocked and 2 drinks, while the local side has 1
            // drink and TalkedPi.
            SteamUserStats.SetAchievement("ACH_BAR_FLY");
            SteamUserStats.SetStat("ACH_REGULAR", 2);
            prefs.SetInt(Drinks, 1);
            prefs.SetBool(TalkedPi, true);
            achievements.BackendHandler = Asset<SteamAchievementBackendHandler>(BackendIDs);

            // UpdateClientState does not change the prefs by itself; Steam's values show up after
            // one frame.
            achievements.UpdateClientState();
            Assert.False(prefs.GetBool(FoundBar));
            Engine.RunFrame();

            Assert.True(prefs.GetBool(FoundBar) && prefs.GetBool(BarFly));
            // The count merges to the higher value, 2, still short of 3, and the local TalkedPi
            // bit is kept although Steam has no small-talk unlock.
            Assert.Equal(2, prefs.GetInt(Drinks));
            Assert.False(prefs.GetBool(Regular));
            Assert.True(prefs.GetBool(TalkedPi));
            Assert.False(prefs.GetBool(SmallTalk));
            bool smallTalk;
            SteamUserStats.GetAchievement("ACH_SMALL_TALK", out smallTalk);
            Assert.False(smallTalk);

            // These changes reach Steam without running a frame: the stat follows to 3 and small
            // talk is set as an achievement.
            prefs.SetInt(Drinks, 3);
            prefs.SetBool(TalkedBartender, true);

            int drinks;
            SteamUserStats.GetStat("ACH_REGULAR", out drinks);
            SteamUserStats.GetAchievement("ACH_SMALL_TALK", out smallTalk);
            Assert.Equal(3, drinks);
            Assert.True(smallTalk);
        }

        [Fact]
        public void GogGalaxyManagerSignsInHandsOverItsHandlerSyncsEachWayAndShutsDown()
        {
            prefs.SetBool(FoundBar, true);
            prefs.SetInt(Drinks, 6);
            GogAchievementBackendHandler handler = Asset<GogAchievementBackendHandler>(BackendIDs);
            // Client ID, secret and handler are written into the manager's fields before it wakes.
            GogGalaxyManager manager = Placed<GogGalaxyManager>("Galaxy", m => { Field(m, "clientID", "client"); Field(m, "clientSecret", "secret"); Field(m, "backendHandler", handler); });

            // After two frames the user is signed in and Galaxy already holds the local barfly
            // unlock and count 6.
            Engine.RunFrames(2);

            Assert.True(GalaxyInstance.User().SignedIn());
            bool unlocked = false;
            uint time = 0;
            GalaxyInstance.Stats().GetAchievement("ACH_BAR_FLY", ref unlocked, ref time);
            Assert.True(unlocked);
            Assert.Equal(6, GalaxyInstance.Stats().GetStatInt("ACH_REGULAR"));

            // Galaxy gets a lower count, 4, and the small-talk unlock; the test never sets
            // BackendHandler, so the sync below reaches Galaxy only through the manager's handler.
            GalaxyInstance.Stats().SetStatInt("ACH_REGULAR", 4);
            GalaxyInstance.Stats().SetAchievement("ACH_SMALL_TALK");
            achievements.UpdateClientState();
            Engine.RunFrame();

            // Galaxy's small-talk unlock sets both talk flags locally, while the count stays at
            // max(6, 4) = 6 and is pushed back to Galaxy.
            Assert.True(prefs.GetBool(TalkedPi) && prefs.GetBool(TalkedBartender) && prefs.GetBool(SmallTalk));
            Assert.Equal(6, prefs.GetInt(Drinks));
            Assert.Equal(6, GalaxyInstance.Stats().GetStatInt("ACH_REGULAR"));

            // After the manager is destroyed and a frame runs, GalaxyInstance.User() throws
            // GalaxyInstance.Error.
            UnityEngine.Object.Destroy(manager.gameObject);
            Engine.RunFrame();
            Assert.Throws<GalaxyInstance.Error>(() => GalaxyInstance.User());
        }
    }
}
