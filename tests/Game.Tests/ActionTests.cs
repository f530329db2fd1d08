/*
 * Exercises the action system end to end: each test turns a JSON statement list, with named scene
 * objects bound to its references, into an action. It starts the action directly, through a
 * trigger or through an action list, then advances simulated frames or time and checks scene
 * objects, the action's active state, system state or the captured log. The constructor boots the
 * systems and runs one frame before every test, then records each logged message so tests can look
 * for the output of log statements. The small builders below fill JSON statement templates whose
 * '$type' names the command class.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using ZalveTec.Actions;
using ZalveTec.GlobalState;
using ZalveTec.Savegame;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace Game.Tests
{
    public class ActionRunnerTests : GameTest
    {
        /// <summary>
        /// Template for a log statement; log() swaps the single % for the message, so the whole
        /// statement comes from plain text replacement.
        /// </summary>
        private const string Log = "{'$type':'ZalveTec.Actions.CBLogCommand','message':{'$type':'ZalveTec.Actions.CBConstantStringParameter','constValue':'%'}}";
        private static string log(string message) => Log.Replace("%", message);
        /// <summary>
        /// The invariant culture keeps the decimal point, so 0.5 is written as 0.5 and not 0,5,
        /// which would not be a valid JSON number.
        /// </summary>
        private static string wait(float seconds) => "{'$type':'ZalveTec.Actions.CBWaitCommand','waitParameter':{'$type':'ZalveTec.Actions.CBConstantFloatParameter','constValue':" + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}}";
        /// <summary>
        /// The name must match a binding passed to Action, since the reference is resolved by
        /// exposed name.
        /// </summary>
        private static string setActive(string name, bool state) => "{'$type':'ZalveTec.Actions.SetGameObjectActiveCommand','gameObjectRef':{'exposedName':'" + name + "'},'activeState':" + (state ? "true" : "false") + "}";

        private readonly List<string> logs = new List<string>();

        public ActionRunnerTests()
        {
            BootSystems();
            Engine.RunFrame();
            // Subscribed after the boot frame, so messages logged while booting are not collected.
            Application.logMessageReceived += (condition, stack, type) => logs.Add(condition);
        }

        /// <summary>
        /// The comment is skipped and the If condition is false, so the door statement never runs;
        /// the Else branch waits 0.5 s before switching the lamp off. At 0.3 s the wait is still
        /// running, so the action is active and the lamp on. At 0.7 s the wait has passed, the lamp
        /// is off and the action has ended.
        /// </summary>
        [Fact]
        public void ActionRunsCommandsInOrderTakesTheElseBranchAndWaits()
        {
            GameObject door = new GameObject("Door"), lamp = new GameObject("Lamp");
            CBAction action = Action("[{'$type':'ZalveTec.Actions.CBComment','commentString':'note'}," +
                "{'$type':'ZalveTec.Actions.CBIfStatement','Condition':{'$type':'ZalveTec.Actions.CBFalseCondition'}}," + setActive("door", false) +
                ",{'$type':'ZalveTec.Actions.CBElseStatement'}," + wait(0.5f) + "," + setActive("lamp", false) +
                ",{'$type':'ZalveTec.Actions.CBEndIfStatement'}]", ("door", door), ("lamp", lamp));

            Assert.True(SystemManager.GetSystem<ActionSystem>().StartAction(action));
            Engine.RunFor(0.3f);
            Assert.True(action.IsActive());
            Assert.True(lamp.activeSelf);

            Engine.RunFor(0.4f);
            Assert.False(lamp.activeSelf);
            Assert.True(door.activeSelf);
            Assert.False(action.IsActive());
        }

        /// <summary>
        /// A skippable cutscene held open by a 30 s wait must finish all its statements within a
        /// few frames of SkipActions, raising started, skipping, stopped skipping and ended in that
        /// order. The second half checks the flag. SkipAction on an unskippable action that was
        /// never started still runs it through at once. SkipActions leaves the same action running
        /// once it has been started normally.
        /// </summary>
        [Fact]
        public void SkippingACutsceneFinishesItsCommandsAtOnceAndRaisesTheEventsUnlessItIsNotSkippable()
        {
            ActionSystem actions = SystemManager.GetSystem<ActionSystem>();
            List<string> events = new List<string>();
            actions.CutsceneStartedEvent += () => events.Add("started");
            actions.CutsceneEndedEvent += () => events.Add("ended");
            actions.StartedSkippingEvent += () => events.Add("skipping");
            actions.StoppedSkippingEvent += () => events.Add("stopped skipping");
            GameObject lamp = new GameObject("Lamp");
            CBAction action = Action("[{'$type':'ZalveTec.Actions.CBStartCutsceneStatement','isSkippable':true}," + wait(30f) + "," + setActive("lamp", false) +
                ",{'$type':'ZalveTec.Actions.CBEndCutsceneStatement'}]", ("lamp", lamp));

            actions.StartAction(action);
            Engine.RunFrames(3);
            Assert.True(actions.IsCutsceneRunning());

            actions.SkipActions();
            Engine.RunFrames(5);

            Assert.False(lamp.activeSelf);
            Assert.False(actions.IsCutsceneRunning());
            Assert.False(action.IsActive());
            Assert.Equal(new[] { "started", "skipping", "stopped skipping", "ended" }, events.ToArray());

            GameObject door = new GameObject("Door");
            CBAction fixedScene = Action("[{'$type':'ZalveTec.Actions.CBStartCutsceneStatement','isSkippable':false}," + wait(30f) + "," + setActive("door", false) +
                ",{'$type':'ZalveTec.Actions.CBEndCutsceneStatement'}]", ("door", door));
            actions.SkipAction(fixedScene);
            Engine.RunFrames(5);
            Assert.False(door.activeSelf);
            Assert.False(fixedScene.IsActive());

            door.SetActive(true);
            actions.StartAction(fixedScene);
            Engine.RunFrames(3);
            actions.SkipActions();
            Engine.RunFrames(5);
            Assert.True(door.activeSelf);
            Assert.True(actions.IsCutsceneRunning());
        }

        /// <summary>
        /// Each start of the Cycle list runs the next linked action, wrapping after the last, so
        /// three starts log first, second, first; the filter ignores every other logged message.
        /// </summary>
        [Fact]
        public void ActionListPicksItsLinkedActionsInCycleOrder()
        {
            CBAction a = Action("[" + log("first") + "]"), b = Action("[" + log("second") + "]");
            CBActionList list = SceneObject<CBActionList>("List");
            list.actionListType = CBActionListTypeEnum.Cycle;
            list.LinkedActions = new CBBaseAction[] { a, b };
            ActionSystem actions = SystemManager.GetSystem<ActionSystem>();

            for (int i = 0; i < 3; i++)
            {
                actions.StartAction(list);
                Engine.RunFrames(3);
            }

            Assert.Equal(new[] { "first", "second", "first" }, logs.FindAll(l => l == "first" || l == "second").ToArray());
        }

        [Fact]
        public void TriggersStartTheirActionThroughTheActionSystemSoItRunsToItsEnd()
        {
            CBAction action = Action("[" + wait(0.2f) + "," + log("awake action done") + "]");
            GameObject trigger = new GameObject("Trigger");
            // The object is inactive while the component is added, so the action field is set
            // before its Awake runs on activation; 0.5 s covers the 0.2 s wait and the final log.
            trigger.SetActive(false);
            trigger.AddComponent<CBExecuteOnAwake>().action = action;
            trigger.SetActive(true);

            Engine.RunFor(0.5f);

            Assert.Contains("awake action done", logs);
            Assert.False(action.IsActive());
        }

        [Fact]
        public void GlobalStateCommandsFindTheirSystemThemselves()
        {
            GlobalStateSystem globals = SystemManager.GetSystem<GlobalStateSystem>();
            // Input is enabled first so that the Disable command has a visible effect.
            globals.EnableInput();
            CBAction action = Action("[{'$type':'ZalveTec.GlobalState.SetInputStateCommand','inputState':'Disable'},{'$type':'ZalveTec.GlobalState.SetGameStateCommand','gameState':{'KeyId':'state-ingame'}}]");

            SystemManager.GetSystem<ActionSystem>().StartAction(action);
            Engine.RunFrames(3);

            Assert.False(globals.InputEnabled());
            Assert.Equal("state-ingame", globals.GetGameState().KeyId);
        }

        [Fact]
        public void ClearSavegameCommandDeletesTheSlotWithoutBeingRegistered()
        {
            // A screen is entered and slot 2 written and checked first, so the deletion by the
            // command is observable.
            EnterScreen();
            SavegameSystem savegames = SystemManager.GetSystem<SavegameSystem>();
            savegames.WriteSavegame(2);
            Assert.True(savegames.SavegameExists(2));

            SystemManager.GetSystem<ActionSystem>().StartAction(Action("[{'$type':'ZalveTec.Savegame.ClearSavegameCommand','id':2}]"));
            Engine.RunFrames(3);

            Assert.False(savegames.SavegameExists(2));
        }
    }
}
