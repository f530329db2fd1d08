/*
 * Drives the scripting layer end to end by building actions, expression graphs, variables and
 * prefs from JSON strings, running them through the booted systems over simulated frames, and
 * asserting on the captured log or on scene and system state. ScriptingTest provides the shared
 * setup: it records every log message and its type into two parallel lists, composes the JSON
 * statement arrays that Action parses, and places components in the scene. The derived classes
 * cover triggers, commands, parameters, expression graphs, variables, global state, savegames,
 * player prefs and reference bindings. Separate classes cover the two state machine kinds, the
 * program entry point and the quest system. Many assertions read only the tail of the log list, so
 * the order in which statements log matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.FSM;
using ZalveTec.QuestManagement;
using ZalveTec.Systems;
using ZalveTec.Variables;

namespace Game.Tests
{
    /// <summary>A booted player that records the log, with helpers for actions and scene wiring.</summary>
    public abstract class ScriptingTest : GameTest
    {
        /// <summary>
        /// Parallel to logTypes: index i in both lists describes the same message, which lets a
        /// test look up a message's level with logTypes[logs.IndexOf(message)].
        /// </summary>
        protected readonly List<string> logs = new List<string>();
        protected readonly List<LogType> logTypes = new List<LogType>();

        /// <summary>
        /// The handler is attached only after the boot and its first frame, so log output from
        /// system start-up never enters the lists.
        /// </summary>
        protected ScriptingTest()
        {
            BootSystems();
            Engine.RunFrame();
            Application.logMessageReceived += (condition, stack, type) =>
            {
                logs.Add(condition);
                logTypes.Add(type);
            };
        }

        /// <summary>
        /// The message is pasted unescaped between single quotes, so it must not contain a quote of
        /// its own or the statement JSON breaks.
        /// </summary>
        protected static string log(string message) => "{'$type':'ZalveTec.Actions.CBLogCommand','message':{'$type':'ZalveTec.Actions.CBConstantStringParameter','constValue':'" + message + "'}}";
        /// <summary>
        /// The invariant culture makes 0.2f print as "0.2" rather than "0,2" under cultures that
        /// use a decimal comma; a comma would split the JSON number.
        /// </summary>
        protected static string wait(float seconds) => "{'$type':'ZalveTec.Actions.CBWaitCommand','waitParameter':{'$type':'ZalveTec.Actions.CBConstantFloatParameter','constValue':" + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}}";

        /// <summary>
        /// Wraps any parameter JSON, so the command logs whatever that parameter yields: a
        /// variable, a pref, an expression or the time.
        /// </summary>
        protected static string logOf(string parameter) => "{'$type':'ZalveTec.Actions.CBLogCommand','message':" + parameter + "}";
        protected static string constInt(int value) => "{'$type':'ZalveTec.Actions.CBConstantIntParameter','constValue':" + value + "}";
        /// <summary>
        /// Uses the invariant culture so the number stays valid JSON under any locale.
        /// </summary>
        protected static string constFloat(float value) => "{'$type':'ZalveTec.Actions.CBConstantFloatParameter','constValue':" + value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}";
        /// <summary>
        /// Writes lowercase true/false because bool.ToString gives "True" and "False".
        /// </summary>
        protected static string constBool(bool value) => "{'$type':'ZalveTec.Actions.CBConstantBoolParameter','constValue':" + (value ? "true" : "false") + "}";
        protected static string constString(string value) => "{'$type':'ZalveTec.Actions.CBConstantStringParameter','constValue':'" + value + "'}";
        /// <summary>
        /// The assigner JSON names both the target (a variable or pref) and its 'setTo' parameter;
        /// this only wraps it in a set command.
        /// </summary>
        protected static string setParameter(string assigner) => "{'$type':'ZalveTec.Actions.CBSetParameterCommand','assignment':" + assigner + "}";
        /// <summary>
        /// Prefixes the namespace, so command("Savegame.SaveSavegameCommand") names
        /// ZalveTec.Savegame.SaveSavegameCommand. The comma is added only when fields are given, so
        /// a bare command gets no trailing comma.
        /// </summary>
        protected static string command(string type, string fields = "") => "{'$type':'ZalveTec." + type + "'" + (fields.Length > 0 ? "," + fields : "") + "}";

        /// <summary>Statements that log the message when the condition holds, else the message with " not".</summary>
        protected static string when(string condition, string message) => "{'$type':'ZalveTec.Actions.CBIfStatement','Condition':" + condition + "}," + log(message) +
            ",{'$type':'ZalveTec.Actions.CBElseStatement'}," + log(message + " not") + ",{'$type':'ZalveTec.Actions.CBEndIfStatement'}";

        /// <summary>An expression graph's JSON: its element nodes (the last one feeds the result) under the id, as an expression asset holds them.</summary>
        protected static string graph(string id, string kind, params string[] elements)
        {
            // The result element must point at the graph's final node, so this node's id is read
            // back out of its JSON text.
            string last = elements[elements.Length - 1];
            // The 7 is the length of "'$id':'". For node("max", ...), whose text begins
            // {'$id':'max', at lands on the 'm'. Every element must therefore start with an $id,
            // as node writes it.
            int at = last.IndexOf("'$id':'") + 7;
            // Takes the characters up to the next quote, giving "max" in that example.
            string lastId = last.Substring(at, last.IndexOf("'", at) - at);
            // Rewrites each node's placeholder back-reference '#expr' to this graph's id, so the
            // nodes point at the enclosing asset. Nested graphs were rewritten when they were
            // built and keep their own ids. The kind chooses the result type: "Int" gives
            // CBIntResultElement.
            return "{'$id':'" + id + "','elements':[" + string.Join(",", elements).Replace("#expr", "#" + id) + "],'result':{'$type':'ZalveTec.Expressions.CB" + kind +
                "ResultElement','expr':{'$ref':'#" + id + "'},'result':{'$ref':'#" + lastId + "'}}}";
        }

        /// <summary>An expression asset from a graph's JSON, its nodes pointing back at it as the asset file's do.</summary>
        protected static T Expression<T>(string json) where T : ZalveTec.Expressions.CBExpressionData
        {
            // The loop enumerates the parsed data, so the data type must yield its element nodes.
            T data = Asset<T>(json);
            foreach (ZalveTec.Expressions.CBExpressionElement element in data)
            {
                // Overwrites each node's expr field with the returned instance itself. Evaluation
                // through any node then reaches this exact object, whatever the $ref resolved to
                // during parsing.
                Set(element, "expr", data);
            }
            return data;
        }

        /// <summary>One element node of a graph; its inputs refer to earlier nodes as {'$ref':'#id'}.</summary>
        protected static string node(string id, string type, string fields = "") => "{'$id':'" + id + "','$type':'ZalveTec." + type + "','expr':{'$ref':'#expr'}" + (fields.Length > 0 ? "," + fields : "") + "}";

        /// <summary>
        /// refTo("two") gives {'$ref':'#two'}, which resolves to the node whose $id is "two".
        /// </summary>
        protected static string refTo(string id) => "{'$ref':'#" + id + "'}";

        /// <summary>An action that only logs the message.</summary>
        protected static CBAction LogAction(string message) => Action("[" + log(message) + "]");

        /// <summary>Runs the statements as an action started through the action system.</summary>
        protected static CBAction Run(string statements, params (string name, UnityEngine.Object value)[] bindings)
        {
            // Bindings map exposed names in the JSON to scene objects.
            CBAction action = Action(statements, bindings);
            SystemManager.GetSystem<ActionSystem>().StartAction(action);
            // Three frames are enough only for statements that finish at once. Callers assert
            // right after Run, so statements that wait must go through Start and explicit time
            // steps instead.
            Engine.RunFrames(3);
            return action;
        }

        /// <summary>Starts the action through the action system.</summary>
        protected static CBAction Start(CBAction action)
        {
            // Advances no frames; the caller decides how much time passes before asserting.
            SystemManager.GetSystem<ActionSystem>().StartAction(action);
            return action;
        }

        /// <summary>The action's first statement of the type, to give it the scene references the scene would.</summary>
        protected static T Command<T>(CBAction action) where T : CBActionStatement
        {
            // Reads the non-public statement list through reflection. First throws if no statement
            // has the type, and when several do, only the first is returned.
            CBActionStatements statements = (CBActionStatements)Get(action, "actionStatements");
            return statements.Statements.OfType<T>().First();
        }

        /// <summary>
        /// Passing "{}" leaves every serialized field at its default before the scene references
        /// are applied.
        /// </summary>
        protected static T Placed<T>(string name, params (string field, object value)[] fields) where T : Component => Placed<T>(name, "{}", fields);

        /// <summary>A scene object with the component, its serialized fields set as the scene holds them (JSON, then scene references), then activated.</summary>
        protected static T Placed<T>(string name, string json, params (string field, object value)[] fields) where T : Component
        {
            // The object stays inactive while its fields are filled, so the component's Awake and
            // OnEnable see the configured values only once SetActive(true) runs.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            // Reuses a component the object already carries (for example a Transform) instead of
            // adding a second one.
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            // JsonUtility accepts only double quotes, hence the swap. FromJsonOverwrite leaves
            // fields that are absent from the JSON untouched.
            JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), component);
            // References are set after the JSON, so they win over any field of the same name in
            // it.
            foreach (var f in fields)
            {
                Set(component, f.field, f.value);
            }
            // Activation is the step that starts the component, after all of its fields are in
            // place.
            go.SetActive(true);
            return component;
        }
    }

    /// <summary>
    /// Checks that each trigger component starts its linked action only for its own event.
    /// </summary>
    public class ScriptingTriggerTests : ScriptingTest
    {
        /// <summary>
        /// The start action waits 0.2 s and then logs. The key, any-key, button and UI button
        /// triggers each log once when fired.
        /// </summary>
        [Fact]
        public void StartKeyAndButtonTriggersRunTheirActionsToTheEnd()
        {
            CBAction onStart = Action("[" + wait(0.2f) + "," + log("start done") + "]");
            Placed<CBExecuteOnStart>("OnStart", ("action", onStart));
            // Bound to Space on KeyDown only, so holding the key over several frames must still
            // log once.
            Placed<CBExecuteOnKey>("OnKey", ("Action", LogAction("key")), ("Key", KeyCode.Space), ("EventType", CBExecuteOnKey.KeyEventType.KeyDown));
            Placed<CBExecuteOnAnyKey>("OnAnyKey", ("LinkedAction", LogAction("any key")));
            // The test expects the single Space event below to produce exactly one "jump" through
            // this KeyUp binding.
            Placed<CBExecuteOnButton>("OnButton", ("Action", LogAction("jump")), ("ButtonId", "Jump"), ("EventType", CBExecuteOnButton.ButtonEventType.KeyUp));
            GameObject button = new GameObject("Button");
            button.AddComponent<UnityEngine.UI.Button>();
            button.AddComponent<CBButtonActionExecuter>().action = LogAction("clicked");

            // With no input queued, the key triggers must stay silent: starting the scene alone
            // does not fire them.
            Engine.RunFrames(3);
            Assert.DoesNotContain("key", logs);
            Assert.DoesNotContain("any key", logs);
            Input.QueueEvent("Space");
            // A submit event on the UI button is what drives the executer here, with no pointer
            // click involved.
            UnityEngine.EventSystems.ExecuteEvents.Execute(button, new UnityEngine.EventSystems.BaseEventData(null), UnityEngine.EventSystems.ExecuteEvents.submitHandler);
            // 0.3 s is longer than the 0.2 s wait, so the start action gets past its wait, logs
            // "start done" and ends.
            Engine.RunFor(0.3f);

            Assert.Contains("start done", logs);
            Assert.False(onStart.IsActive());
            // Counting exactly one catches a trigger that fires on every frame the key stays down.
            Assert.Equal(1, logs.Count(l => l == "key"));
            Assert.Contains("any key", logs);
            Assert.Equal(1, logs.Count(l => l == "jump"));
            Assert.Contains("clicked", logs);
        }

        /// <summary>
        /// Every first-round event mismatches its trigger (wrong collider, message, mono message or
        /// pref key), so nothing should log. Every second-round event matches.
        /// </summary>
        [Fact]
        public void TriggerMessagesAndPrefChangesStartTheActionsOfTheirOwnObjectOrPref()
        {
            GameObject player = new GameObject("Player"), stranger = new GameObject("Stranger");
            Collider playerCollider = player.AddComponent<BoxCollider>(), strangerCollider = stranger.AddComponent<BoxCollider>();
            // Reacts only to OnTriggerEnter, and only from the player's collider.
            CBExecuteIfObjectEntersTrigger door = Placed<CBExecuteIfObjectEntersTrigger>("Door", ("Action", LogAction("door")), ("Message", CBExecuteIfObjectEntersTrigger.TriggerMessage.OnTriggerEnter), ("OtherObject", player));
            ActionArea area = Placed<ActionArea>("Area", ("actions", new[]
            {
                new ActionAreaAction { TriggeringObject = player, Type = ActionAreaType.ENTER, Action = LogAction("entered") },
                new ActionAreaAction { TriggeringObject = player, Type = ActionAreaType.LEAVE, Action = LogAction("left") },
            }));
            List<string> areaEvents = new List<string>();
            // These events record every collider. Asserting "enter Stranger" shows that the area
            // raises them for any object, while its actions filter on TriggeringObject.
            area.OnEnterArea += c => areaEvents.Add("enter " + c.name);
            area.OnExitArea += c => areaEvents.Add("exit " + c.name);
            CBExecuteOnMonoMessage visible = Placed<CBExecuteOnMonoMessage>("Sign", ("action", LogAction("seen")), ("message", ZalveTec.Utils.MonoMessagesEnum.OnBecameVisible));
            // Watches pref-text-language only. Setting pref-vo-language in the first round must
            // not start the action.
            Placed<ZalveTec.Settings.CBExecuteOnPlayerPrefChange>("Options", ("playerPref", new CBDatabaseRef("pref-text-language")), ("action", LogAction("pref changed")));
            Engine.RunFrame();

            // A stranger entering and the player exiting both mismatch the door's settings.
            door.SendMessage("OnTriggerEnter", strangerCollider);
            door.SendMessage("OnTriggerExit", playerCollider);
            area.SendMessage("OnTriggerEnter", strangerCollider);
            // The sign listens for OnBecameVisible, so the opposite message must be ignored.
            visible.SendMessage("OnBecameInvisible");
            SystemManager.GetSystem<ZalveTec.Settings.PlayerPrefsSystem>().SetString(new CBDatabaseRef("pref-vo-language"), "lang-de");
            Engine.RunFrames(3);
            // An empty intersection means none of the five actions ran in the first round.
            Assert.Empty(logs.Intersect(new[] { "door", "entered", "left", "seen", "pref changed" }));

            door.SendMessage("OnTriggerEnter", playerCollider);
            area.SendMessage("OnTriggerEnter", playerCollider);
            area.SendMessage("OnTriggerExit", playerCollider);
            visible.SendMessage("OnBecameVisible");
            SystemManager.GetSystem<ZalveTec.Settings.PlayerPrefsSystem>().SetString(new CBDatabaseRef("pref-text-language"), "lang-de");
            Engine.RunFrames(3);

            // Intersect keeps the order of logs and drops duplicates, so this also checks that the
            // actions ran in the order they were fired.
            Assert.Equal(new[] { "door", "entered", "left", "seen", "pref changed" }, logs.Intersect(new[] { "door", "entered", "left", "seen", "pref changed" }).ToArray());
            // The stranger's entry from the first round comes first; the player's enter and exit
            // follow.
            Assert.Equal(new[] { "enter Stranger", "enter Player", "exit Player" }, areaEvents.ToArray());
        }
    }

    /// <summary>
    /// Command tests: each one runs a statement list and checks the scene at a point mid-way and at
    /// the end.
    /// </summary>
    public class ScriptingCommandTests : ScriptingTest
    {
        /// <summary>
        /// All timed commands take 0.5 s: moving 1 unit at speed 2, duration 0.5, and rotating 45°
        /// at 90°/s. The checks after 0.25 s therefore expect roughly half the way, inside generous
        /// ranges.
        /// </summary>
        [Fact]
        public void TransformCommandsMoveRotateScaleAndPlaceTheirTargets()
        {
            Transform mover = new GameObject("Mover").transform, walker = new GameObject("Walker").transform, lerper = new GameObject("Lerper").transform;
            Transform turner = new GameObject("Turner").transform, spinner = new GameObject("Spinner").transform, scaled = new GameObject("Scaled").transform, placed = new GameObject("Placed").transform;
            Transform goal = new GameObject("Goal").transform;
            // The goal supplies the target position (0,4,0), rotation 90° about z and scale 2 for
            // the commands that copy or approach it.
            goal.position = new Vector3(0f, 4f, 0f);
            goal.rotation = Quaternion.Euler(0f, 0f, 90f);
            goal.localScale = new Vector3(2f, 2f, 2f);
            // The lerper starts at y = 10. The test expects it to end at y = 6, which is 2 units
            // short of the goal at y = 4, matching the 'Distance':2 field.
            lerper.position = new Vector3(0f, 10f, 0f);
            CBAction action = Action("[{'$type':'ZalveTec.Actions.MovePositionCommand','Direction':{'x':1,'y':0,'z':0},'Speed':2,'Distance':1}," +
                "{'$type':'ZalveTec.Actions.MovePositionToCommand','Duration':0.5}," +
                "{'$type':'ZalveTec.Actions.LerpTransformCommand','Duration':0.5,'Distance':2}," +
                "{'$type':'ZalveTec.Actions.LerpRotationCommand','transformRef':{'exposedName':'turner'},'target':{'exposedName':'goal'},'duration':0.5}," +
                "{'$type':'ZalveTec.Actions.RotateCommand','targetTransform':{'exposedName':'spinner'},'axis':'Z','speed':90,'distance':45}," +
                "{'$type':'ZalveTec.Actions.SetObjectScaleCommand','target':{'exposedName':'scaled'},'scale':{'x':2,'y':3,'z':1}}," +
                "{'$type':'ZalveTec.Actions.SetObjectTransformCommand','transformRef':{'exposedName':'placed'},'target':{'exposedName':'goal'}}]",
                ("turner", turner), ("goal", goal), ("spinner", spinner), ("scaled", scaled), ("placed", placed));
            // These fields are not bound through an exposed name in the JSON, so the transforms
            // are put directly into the parsed commands before the action starts.
            Set(Command<MovePositionCommand>(action), "TransformRef", mover);
            Set(Command<MovePositionToCommand>(action), "TransformRef", walker);
            Set(Command<MovePositionToCommand>(action), "TargetTransform", goal);
            Set(Command<LerpTransformCommand>(action), "TransformRef", lerper);
            Set(Command<LerpTransformCommand>(action), "Target", goal);

            // The checks below expect the timed commands to progress together and the instant
            // scale and placement to be applied already, so statements do not wait for one another
            // here.
            Start(action);
            Engine.RunFor(0.25f);
            // At 0.25 s, speed 2 has moved the mover about 0.5 along x; the range allows for frame
            // steps.
            Assert.InRange(mover.position.x, 0.2f, 0.8f);
            Assert.InRange(walker.position.y, 1f, 3f);
            Assert.InRange(lerper.position.y, 7f, 9f);
            // Half of the 45° turn is about 22.5°, inside 10–35.
            Assert.InRange(spinner.eulerAngles.z, 10f, 35f);
            Assert.Equal(new Vector3(2f, 3f, 1f), scaled.localScale);
            Assert.Equal(goal.position, placed.position);
            Assert.Equal(goal.localScale, placed.localScale);
            Assert.True(action.IsActive());

            // 0.25 + 0.5 = 0.75 s in total, past every 0.5 s duration, so the action must be
            // finished and every target at its end value.
            Engine.RunFor(0.5f);
            Assert.False(action.IsActive());
            Assert.Equal(new Vector3(1f, 0f, 0f), mover.position);
            Assert.Equal(goal.position, walker.position);
            Assert.Equal(6f, lerper.position.y, 2);
            Assert.Equal(90f, turner.eulerAngles.z, 1);
            // The upper bound 46.6 tolerates one frame of overshoot past 45°.
            Assert.InRange(spinner.eulerAngles.z, 45f, 46.6f);
            // SetObjectTransformCommand also copied the goal's 90° z rotation.
            Assert.Equal(90f, placed.eulerAngles.z, 1);
        }

        /// <summary>
        /// Instant commands (parent, spawn, disable, invoke) are done within three frames. The
        /// coroutine (0.2 s up, 0.2 s down) and the random wait of 0.4–0.6 s then gate the two
        /// later logs.
        /// </summary>
        [Fact]
        public void GameObjectCommandsParentSpawnEnableInvokeRunCoroutinesAndWait()
        {
            GameObject child = new GameObject("Child"), parent = new GameObject("Parent"), spawn = new GameObject("Spawn");
            // A prefab so that the spawn command instantiates a copy, which Unity names
            // "Crate(Clone)".
            GameObject crate = Engine.MakePrefab(new GameObject("Crate"));
            ZalveTec.Tests.ExposedMethodTestBehaviour greeter = new GameObject("Greeter").AddComponent<ZalveTec.Tests.ExposedMethodTestBehaviour>();
            Behaviour lamp = new GameObject("Lamp").AddComponent<ZalveTec.Tests.ReferencesTestBehaviour>();
            Transform pressed = new GameObject("Pressed").transform;
            // Scales to 2 over 0.2 s and back to 1 over 0.2 s, so the coroutine takes about 0.4 s
            // in all.
            ZalveTec.InputModule.SubmitAnimationEventHandler press = Placed<ZalveTec.InputModule.SubmitAnimationEventHandler>("Press",
                ("animatedTransform", pressed), ("submitScale", 2f), ("submitDuration", 0.2f), ("desubmitScale", 1f), ("desubmitDuration", 0.2f));
            CBAction action = Action("[{'$type':'ZalveTec.Actions.SetGameObjectParentCommand','gameObjectRef':{'exposedName':'child'},'parent':{'exposedName':'parent'}}," +
                "{'$type':'ZalveTec.Actions.SpawnPrefabCommand','prefab':{'exposedName':'crate'},'spawnPoint':{'exposedName':'spawn'}}," +
                "{'$type':'ZalveTec.Actions.SetComponentActiveCommand','componentRef':{'component':{'exposedName':'lamp'}},'activeState':false}," +
                "{'$type':'ZalveTec.Actions.InvokeMethodCommand','method':{'linkedBehaviour':{'exposedName':'greeter'},'methodName':'HelloWorld'}}," +
                "{'$type':'ZalveTec.Actions.StartCoroutineCommand','method':{'linkedBehaviour':{'exposedName':'press'},'methodName':'submitAnimation'},'wait':true}," +
                log("pressed") + ",{'$type':'ZalveTec.Actions.WaitRandomCommand','min':0.4,'max':0.6}," +
                "{'$type':'ZalveTec.Actions.CBLogCommand','logLevel':'Warning','message':{'$type':'ZalveTec.Actions.CBConstantStringParameter','constValue':'waited'}}]",
                ("child", child), ("parent", parent), ("crate", crate), ("spawn", spawn.transform), ("lamp", lamp), ("greeter", greeter), ("press", press));

            Start(action);
            // After three frames the coroutine is still running. Since 'wait' is true, "pressed"
            // must not have logged yet.
            Engine.RunFrames(3);
            Assert.Same(parent.transform, child.transform.parent);
            // Assert.Single fails unless the spawn point has exactly one child, so the prefab was
            // spawned under it exactly once.
            Transform spawned = Assert.Single(spawn.transform.Cast<Transform>());
            Assert.Equal("Crate(Clone)", spawned.name);
            Assert.True(spawned.gameObject.activeInHierarchy);
            Assert.False(lamp.enabled);
            // The message logged by the invoked HelloWorld method.
            Assert.Contains("Hello, World!", logs);
            Assert.True(pressed.localScale.x > 1f);
            Assert.DoesNotContain("pressed", logs);

            // 0.5 s covers the roughly 0.4 s coroutine, but at most about 0.1 s of the random
            // wait, whose minimum is 0.4 s.
            Engine.RunFor(0.5f);
            Assert.Equal(Vector3.one, pressed.localScale);
            Assert.Contains("pressed", logs);
            Assert.DoesNotContain("waited", logs);
            // Another 0.7 s passes the random wait's maximum of 0.6 s.
            Engine.RunFor(0.7f);
            // The parallel lists give the level of the "waited" message; the 'logLevel' field made
            // it a warning.
            Assert.Equal(LogType.Warning, logTypes[logs.IndexOf("waited")]);
            Assert.False(action.IsActive());
        }

        /// <summary>
        /// The open state and the swing clip last 0.5 s, and the crossfade takes 0.2 s. Each
        /// statement with 'wait' true holds back the log after it until its target finishes.
        /// </summary>
        [Fact]
        public void AnimationParticleAndTimelineCommandsPlayStopAndWaitForTheirTargets()
        {
            Animator door = SceneObject<Animator>("Door", "{'m_Controller':{'m_Layers':[{'name':'Base Layer','states':[{'name':'idle'},{'name':'open','length':0.5},{'name':'close','length':0.5}]}]," +
                "'m_Parameters':[{'m_Name':'speed','m_Type':'Float'},{'m_Name':'slam','m_Type':'Trigger'}]}}");
            Animation swing = SceneObject<Animation>("Swing", "{'m_PlayAutomatically':false,'m_Animations':[{'name':'swing','m_Length':0.5}]}");
            ParticleSystem sparks = SceneObject<ParticleSystem>("Sparks", "{'m_PlayOnAwake':false}");
            UnityEngine.Playables.PlayableDirector timeline = SceneObject<UnityEngine.Playables.PlayableDirector>("Timeline", "{'m_Duration':0.5}");
            CBAction action = Action("[{'$type':'ZalveTec.Actions.PlayAnimationCommand','animatorState':{'animator':{'exposedName':'door'},'state':'open','layer':'Base Layer'},'wait':true}," + log("opened") +
                ",{'$type':'ZalveTec.Actions.CrossFadeAnimationCommand','animatorState':{'animator':{'exposedName':'door'},'state':'close','layer':'Base Layer'},'duration':0.2,'wait':true}," + log("closed") +
                ",{'$type':'ZalveTec.Actions.SetAnimationParameterCommand','parameter':{'parameterId':'speed'},'value':{'ValueType':'Float','floatValue':2}}" +
                ",{'$type':'ZalveTec.Actions.SetAnimationTriggerCommand','triggerRef':{'triggerId':'slam'}}" +
                ",{'$type':'ZalveTec.Actions.PlayParticleSystem','targetSystem':{'exposedName':'sparks'}}" +
                ",{'$type':'ZalveTec.Actions.PlayLegacyAnimationCommand','animationRef':{'linkedAnimationComponent':{'exposedName':'swing'},'animationName':'swing'},'wait':true}," + log("swung") +
                ",{'$type':'ZalveTec.Actions.StopParticleSystem','targetSystem':{'exposedName':'sparks'}}" +
                ",{'$type':'ZalveTec.Actions.PlayTimelineCommand','timelineRef':{'exposedName':'timeline'},'wait':true}," + log("timeline done") +
                ",{'$type':'ZalveTec.Actions.SetAnimatorStateCommand','animator':{'exposedName':'door'},'state':'Disable'}]",
                ("door", door), ("swing", swing), ("sparks", sparks), ("timeline", timeline));
            // The parameter and trigger refs name no exposed animator in the JSON, so the animator
            // is put into them directly.
            Set(Get(Command<SetAnimationParameterCommand>(action), "parameter"), "linkedAnimator", door);
            Set(Get(Command<SetAnimationTriggerCommand>(action), "triggerRef"), "linkedAnimator", door);

            Start(action);
            // 0.3 s into the 0.5 s open state: it is still playing and "opened" has not logged.
            Engine.RunFor(0.3f);
            Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("open"));
            Assert.DoesNotContain("opened", logs);
            // 0.7 s in total is past the 0.5 s state, so the next log has run and the crossfade to
            // close is under way.
            Engine.RunFor(0.4f);
            Assert.Contains("opened", logs);
            Assert.True(door.IsInTransition(0) || door.GetCurrentAnimatorStateInfo(0).IsName("close"));
            // Waits frame by frame until "closed" appears, bounded by the second argument so that
            // a missing log fails instead of hanging.
            Engine.RunUntil(() => logs.Contains("closed"), 120);
            Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("close"));
            Assert.Equal(2f, door.GetFloat("speed"));
            // The trigger still reads true because no transition has consumed it.
            Assert.True(door.GetBool("slam"));
            // Sparks and the swing started without waiting on the door, right after the crossfade
            // ended.
            Assert.True(sparks.isPlaying);
            Assert.True(swing.IsPlaying("swing"));

            Engine.RunUntil(() => logs.Contains("swung"), 60);
            Assert.False(swing.IsPlaying("swing"));
            // Two frames let StopParticleSystem, which comes after the "swung" log, run before its
            // effect is checked.
            Engine.RunFrames(2);
            Assert.False(sparks.isPlaying);
            Assert.Equal(UnityEngine.Playables.PlayState.Playing, timeline.state);
            Assert.DoesNotContain("timeline done", logs);
            // 0.6 s is past the timeline's 0.5 s duration, so its wait ends and the last two
            // statements run.
            Engine.RunFor(0.6f);
            Assert.Contains("timeline done", logs);
            // The final statement's 'Disable' state turns the Animator component off.
            Assert.False(door.enabled);
            Assert.False(action.IsActive());
        }

        /// <summary>
        /// Scenes are switched one after another on one engine: additive load, single load, reload,
        /// then quit. Each Run lets its commands finish before the checks.
        /// </summary>
        [Fact]
        public void SceneAndApplicationCommandsLoadReloadQuitAndSetFogAndCursor()
        {
            // Loading ScriptingBar builds a "Bar Counter" object, which lets the test tell a fresh
            // load from the old objects.
            UnityEngine.SceneManagement.SceneManager.RegisterSceneContent("ScriptingBar", () => new GameObject("Bar Counter"));
            Cursor.visible = true;
            Run("[{'$type':'ZalveTec.Actions.SetFogSettingsCommand','mode':'Linear','startDistance':5,'endDistance':50}," +
                "{'$type':'ZalveTec.Actions.ShowUnityCursorCommand','visible':false}," +
                "{'$type':'ZalveTec.Actions.LoadSceneAdditiveCommand','scene':{'sceneName':'ScriptingPier'}}]");
            Assert.Equal(FogMode.Linear, RenderSettings.fogMode);
            Assert.Equal(50f, RenderSettings.fogEndDistance);
            Assert.False(Cursor.visible);
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("ScriptingPier").isLoaded);
            // Created in the scene that is active before the single load, to show that the load
            // discards it.
            GameObject leftOver = new GameObject("Left over");

            Run("[{'$type':'ZalveTec.Actions.LoadSceneCommand','scene':{'sceneName':'ScriptingBar'}}]");
            Assert.Equal("ScriptingBar", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // == null uses Unity's overloaded equality, which is true for a destroyed object;
            // Assert.Null would still see the managed reference.
            Assert.True(leftOver == null);
            GameObject counter = GameObject.Find("Bar Counter");
            Assert.NotNull(counter);
            // The "Systems" object survives the scene change, so the systems keep running.
            Assert.NotNull(GameObject.Find("Systems"));

            Run("[{'$type':'ZalveTec.Actions.ReloadSceneCommand'}]");
            // The reload destroyed the old counter, and the registered content built a new one.
            Assert.True(counter == null);
            Assert.NotNull(GameObject.Find("Bar Counter"));
            Assert.False(Engine.QuitRequested);

            Run("[{'$type':'ZalveTec.Actions.QuitApplicationCommand'}]");
            // The quit command only sets this flag, so the test host keeps running.
            Assert.True(Engine.QuitRequested);
        }
    }

    /// <summary>
    /// Each kind of parameter (time, variable, pref, expression) is read by a log command, and
    /// assigners write variables and prefs within the same run.
    /// </summary>
    public class ScriptingParameterTests : ScriptingTest
    {
        [Fact]
        public void ConstantTimeExpressionVariableAndPrefParametersFeedCommandsAndAssignersSetThem()
        {
            // Variable assets are given as JSON: a savegame id and a default value.
            const string coins = "{'savegameId':'var-coins','value':3}", open = "{'savegameId':'var-door-open','value':false}";
            // A one-node graph that always evaluates to 7.
            string seven = graph("seven", "Int", node("seven-c", "Expressions.ConstIntElement", "'intValue':7"));
            // The statements produce six logs in order: time, coins, text language, the
            // expression, the door flag and the current savegame pref. The assignments between
            // them log nothing.
            Run("[" + logOf("{'$type':'ZalveTec.Actions.TimeValueActionParameter','description':'now'}") +
                "," + logOf("{'$type':'ZalveTec.Variables.CBIntVariableActionParameter','intVariable':" + coins + "}") +
                "," + logOf("{'$type':'ZalveTec.Settings.StringPlayerPrefActionParameter','pref':{'KeyId':'pref-text-language'}}") +
                "," + logOf("{'$type':'ZalveTec.Expressions.CBIntExpressionActionParameter','expression':" + seven + "}") +
                "," + setParameter("{'$type':'ZalveTec.Variables.CBIntVariableAssigner','intVariable':" + coins + ",'setTo':{'$type':'ZalveTec.Expressions.CBIntExpressionActionParameter','expression':" + seven + "}}") +
                "," + setParameter("{'$type':'ZalveTec.Settings.IntPlayerPrefAssigner','pref':{'KeyId':'pref-current-savegame'},'setTo':{'$type':'ZalveTec.Variables.CBIntVariableActionParameter','intVariable':" + coins + "}}") +
                "," + setParameter("{'$type':'ZalveTec.Variables.CBBoolVariableAssigner','boolVariable':" + open + ",'setTo':" + constBool(true) + "}") +
                "," + logOf("{'$type':'ZalveTec.Variables.CBBoolVariableActionParameter','boolVariable':" + open + "}") +
                "," + logOf("{'$type':'ZalveTec.Settings.IntPlayerPrefActionParameter','pref':{'KeyId':'pref-current-savegame'}}") + "]");

            // Counted from the end: the time log is the sixth-to-last entry.
            Assert.StartsWith("now: ", logs[logs.Count - 6]);
            // Substring(5) drops the five characters of "now: ". The value must be positive and no
            // later than the current time.
            Assert.InRange(float.Parse(logs[logs.Count - 6].Substring(5)), 0.01f, Time.time);
            // The coins log still shows the default 3 because it runs before the assignment; the
            // pref shows the copied 7.
            Assert.Equal(new[] { "3", "lang-en", "7", "True", "7" }, logs.Skip(logs.Count - 5).ToArray());
            // The assignment persists in the variable system after the action ends.
            Assert.Equal(7, SystemManager.GetSystem<VariableSystem>().Evaluate(Asset<CBIntVariableData>(coins)));
        }
    }

    /// <summary>
    /// Expression graphs built with graph and node are evaluated directly and through conditions.
    /// </summary>
    public class ScriptingExpressionTests : ScriptingTest
    {
        /// <summary>
        /// sum = max(2 + 3, 4) = 5, product = float(3) × 1.5 = 4.5, check = (sum == 5) and not
        /// false = true, and title chooses the text-title text because check holds.
        /// </summary>
        [Fact]
        public void ExpressionGraphsOfEachTypeEvaluateThroughLinksAndConditions()
        {
            ZalveTec.Expressions.ExpressionSystem expressions = SystemManager.GetSystem<ZalveTec.Expressions.ExpressionSystem>();
            string sum = graph("sum", "Int", node("two", "Expressions.ConstIntElement", "'intValue':2"), node("three", "Expressions.ConstIntElement", "'intValue':3"),
                node("add", "Expressions.AddIntElement", "'intA':" + refTo("two") + ",'intB':" + refTo("three")), node("four", "Expressions.ConstIntElement", "'intValue':4"),
                node("max", "Expressions.MaxIntElement", "'intA':" + refTo("add") + ",'intB':" + refTo("four")));
            string product = graph("product", "Float", node("p-three", "Expressions.ConstIntElement", "'intValue':3"), node("p-float", "Expressions.IntToFloatElement", "'intVal':" + refTo("p-three")),
                node("p-half", "Expressions.ConstFloatElement", "'floatValue':1.5"), node("p-mult", "Expressions.MultFloatElement", "'floatA':" + refTo("p-float") + ",'floatB':" + refTo("p-half")));
            // The check graph embeds the whole sum graph through a reference element, so one graph
            // can evaluate another.
            string check = graph("check", "Bool", node("c-sum", "Expressions.CBIntExpressionRefElement", "'intExpression':{'expressionData':" + sum + "}"),
                node("c-five", "Expressions.ConstIntElement", "'intValue':5"), node("c-eq", "Expressions.CompareIntsElement", "'intA':" + refTo("c-sum") + ",'comparisonOp':'Equal','intB':" + refTo("c-five")),
                node("c-false", "Expressions.ConstBoolElement", "'boolValue':false"), node("c-not", "Expressions.NotElement", "'boolValue':" + refTo("c-false")),
                node("c-and", "Expressions.AndElement", "'boolA':" + refTo("c-eq") + ",'boolB':" + refTo("c-not")));
            // Localised text elements turn database keys into text; with check true the expected
            // result is "The Adventure".
            string title = graph("title", "String", node("t-check", "Expressions.CBBoolExpressionRefElement", "'boolExpression':{'expressionData':" + check + "}"),
                node("t-yes", "Localisation.LocalisedTextElement", "'textRef':{'KeyId':'text-title'}"), node("t-no", "Localisation.LocalisedTextElement", "'textRef':{'KeyId':'text-quest-bar-name'}"),
                node("t-pick", "Expressions.ConditionalStringElement", "'Condition':" + refTo("t-check") + ",'IfTrue':" + refTo("t-yes") + ",'IfFalse':" + refTo("t-no")));

            Assert.Equal(5, expressions.Evaluate(Expression<ZalveTec.Expressions.CBIntExpressionData>(sum)));
            Assert.Equal(4.5f, expressions.Evaluate(Expression<ZalveTec.Expressions.CBFloatExpressionData>(product)));
            Assert.True(expressions.Evaluate(Expression<ZalveTec.Expressions.CBBoolExpressionData>(check)));
            Assert.Equal("The Adventure", expressions.Evaluate(Expression<ZalveTec.Expressions.CBStringExpressionData>(title)));

            // With when, each condition logs its message or the message with " not": 5 == 5 holds,
            // 4.5 < 4 fails, and true == true holds.
            Run("[" + when("{'$type':'ZalveTec.Expressions.CBIntExpressionCondition','expression':" + sum + ",'compareTo':" + constInt(5) + ",'comparisonOperator':'Equal'}", "sum is five") +
                "," + when("{'$type':'ZalveTec.Expressions.CBFloatExpressionCondition','expression':" + product + ",'compareTo':" + constFloat(4f) + ",'comparisonOperator':'Less'}", "product below four") +
                "," + when("{'$type':'ZalveTec.Expressions.CBBoolExpressionCondition','expression':" + check + ",'compareTo':" + constBool(true) + ",'comparisonOperator':'Equal'}", "check holds") + "]");
            Assert.Equal(new[] { "sum is five", "product below four not", "check holds" }, logs.Skip(logs.Count - 3).ToArray());
        }

        /// <summary>
        /// Changes must reach listeners synchronously: the checks follow the changes with no frame
        /// run in between.
        /// </summary>
        [Fact]
        public void ChangedExpressionsCallTheirListenersAndSwitchTheirObjects()
        {
            ZalveTec.Expressions.ExpressionSystem expressions = SystemManager.GetSystem<ZalveTec.Expressions.ExpressionSystem>();
            const string lampOn = "{'savegameId':'var-lamp-on','value':false}";
            GameObject lamp = new GameObject("Lamp"), shade = new GameObject("Shade");
            ZalveTec.Utils.ReorderableGameObjectList controlled = new ZalveTec.Utils.ReorderableGameObjectList();
            // The list is set through reflection on its non-public 'list' field.
            Set(controlled, "list", new List<GameObject> { lamp, shade });
            // The component's bool graph reads var-lamp-on, whose default is false. On activation
            // it switches both controlled objects off.
            Placed<ZalveTec.Expressions.GameObjectActiveExpression>("Lamp switch", "{'isActiveExpression':" +
                graph("lamp-on", "Bool", node("lamp-var", "Variables.CBBoolVariableElement", "'boolVariable':" + lampOn)) + "}", ("controlledObjects", controlled));
            Assert.False(lamp.activeSelf);
            Assert.False(shade.activeSelf);

            // Setting the variable marks the graph as changed, and the component reacts at once:
            // both objects turn on before any frame runs.
            SystemManager.GetSystem<VariableSystem>().Set(Asset<CBBoolVariableData>(lampOn), true);
            Assert.True(lamp.activeSelf);
            Assert.True(shade.activeSelf);

            ZalveTec.Expressions.CBIntExpressionData sum = Expression<ZalveTec.Expressions.CBIntExpressionData>(graph("dirty", "Int", node("d-one", "Expressions.ConstIntElement", "'intValue':1")));
            int calls = 0;
            ZalveTec.Expressions.ExpressionChangedEvent.ExpressionChangedDelegate count = () => calls++;
            // The callback is counted only while it is registered: the first dirty mark calls it,
            // the second, after deregistering, does not, so calls ends at 1.
            expressions.RegisterExpressionChangedCallback(sum, count);
            sum.SetExpressionDirty();
            expressions.DeregisterExpressionChangedCallback(sum, count);
            sum.SetExpressionDirty();
            Assert.Equal(1, calls);
        }
    }

    /// <summary>
    /// Variable values, their change events and their round trip through a savegame slot.
    /// </summary>
    public class ScriptingVariableTests : ScriptingTest
    {
        /// <summary>
        /// Defaults: flag true, count 2, speed 1.5.
        /// </summary>
        private const string Flag = "{'savegameId':'var-flag','value':true}", Count = "{'savegameId':'var-count','value':2}", Speed = "{'savegameId':'var-speed','value':1.5}";

        [Fact]
        public void VariablesStartAtTheirDefaultsRaiseChangesAndComeBackFromTheSavegame()
        {
            EnterScreen();
            VariableSystem variables = SystemManager.GetSystem<VariableSystem>();
            ZalveTec.Savegame.SavegameSystem savegames = SystemManager.GetSystem<ZalveTec.Savegame.SavegameSystem>();
            CBBoolVariableData flag = Asset<CBBoolVariableData>(Flag);
            CBIntVariableData count = Asset<CBIntVariableData>(Count);
            CBFloatVariableData speed = Asset<CBFloatVariableData>(Speed);
            List<string> changed = new List<string>();
            // The event passes the savegame id of the variable that changed.
            variables.VariableChangedEvent += id => changed.Add(id);
            Assert.True(variables.Evaluate(flag));
            Assert.Equal(2, variables.Evaluate(count));
            Assert.Equal(1.5f, variables.Evaluate(speed));

            variables.Set(flag, false);
            variables.Set(count, 5);
            variables.Set(speed, 0.5f);
            Assert.Equal(new[] { "var-flag", "var-count", "var-speed" }, changed.ToArray());
            // Slot 1 stores false, 5 and 0.5. The later count of 9 is never saved.
            savegames.WriteSavegame(1);
            variables.Set(count, 9);
            // Unloading drops the live values, so count falls back to its default of 2, not to the
            // unsaved 9.
            savegames.UnloadSavegameData();
            Assert.Equal(2, variables.Evaluate(count));

            // Loading slot 1 restores the saved values: false, 5 and 0.5.
            savegames.LoadSavegame(1);
            Assert.False(variables.Evaluate(flag));
            Assert.Equal(5, variables.Evaluate(count));
            Assert.Equal(0.5f, variables.Evaluate(speed));
        }

        /// <summary>
        /// The counter starts at its default 2, and the range 0–6 is inclusive. Trace: +3 gives 5;
        /// +3 gives 8, clamped to 6; +1 gives 7, which Repeat wraps to 0; −1 gives −1, which Repeat
        /// wraps to 6.
        /// </summary>
        [Fact]
        public void ChangeCounterStepsTheCounterAndClampsOrRepeatsItInItsRange()
        {
            VariableSystem variables = SystemManager.GetSystem<VariableSystem>();
            // Builds one ChangeCounterCommand on var-count with the operator, step and wrap mode
            // given, and a fixed range of 0 to 6.
            string change(string op, int step, string wrap) => command("Variables.ChangeCounterCommand", "'counter':" + Count + ",'incrementOperator':'" + op + "','step':" + constInt(step) +
                ",'fixedRange':true,'min':" + constInt(0) + ",'max':" + constInt(6) + ",'wrapMode':'" + wrap + "'");
            List<int> values = new List<int>();
            foreach (string statement in new[] { change("Increment", 3, "Clamp"), change("Increment", 3, "Clamp"), change("Increment", 1, "Repeat"), change("Decrement", 1, "Repeat") })
            {
                // Each command runs as its own action. The variable keeps its value between runs,
                // so the steps add up.
                Run("[" + statement + "]");
                values.Add(variables.Evaluate(Asset<CBIntVariableData>(Count)));
            }
            Assert.Equal(new[] { 5, 6, 0, 6 }, values.ToArray());
        }
    }

    /// <summary>
    /// Pause, session, press-build and play-time state read through commands, conditions and
    /// expression elements.
    /// </summary>
    public class ScriptingGlobalStateTests : ScriptingTest
    {
        [Fact]
        public void PauseSessionPressBuildAndPlayTimeFlowThroughCommandsConditionsAndElements()
        {
            EnterScreen();
            ZalveTec.GlobalState.GlobalStateSystem globals = SystemManager.GetSystem<ZalveTec.GlobalState.GlobalStateSystem>();
            ZalveTec.Expressions.ExpressionSystem expressions = SystemManager.GetSystem<ZalveTec.Expressions.ExpressionSystem>();
            ZalveTec.Expressions.CBBoolExpressionData session = Expression<ZalveTec.Expressions.CBBoolExpressionData>(graph("session", "Bool", node("s-run", "GlobalState.GameSessionRunningElement")));
            ZalveTec.Expressions.CBBoolExpressionData paused = Expression<ZalveTec.Expressions.CBBoolExpressionData>(graph("paused", "Bool", node("p-state", "GlobalState.PauseStateElement")));
            Assert.False(expressions.Evaluate(session));
            int sessionChanges = 0;
            // Counts change notifications of the session graph: one for the start and one for the
            // finish, which gives 2 below.
            expressions.RegisterExpressionChangedCallback(session, () => sessionChanges++);

            // Pausing and starting the session come before the conditions in the same list, so
            // those conditions already see the new state. The press-build condition does not hold,
            // so its branch logs "press build not".
            Run("[" + command("GlobalState.SetPauseStateCommand", "'pauseState':'Enable'") + "," + command("GlobalState.StartGameSessionCommand") +
                "," + when(command("GlobalState.PauseStateCondition", "'state':'Enable'"), "paused") + "," + when(command("GlobalState.GameSessionCondition", "'running':true"), "running") +
                "," + when(command("GlobalState.PressbuildCondition"), "press build") + "]");
            Assert.True(globals.IsGamePaused());
            Assert.True(expressions.Evaluate(paused));
            Assert.True(expressions.Evaluate(session));
            Assert.Equal(new[] { "paused", "running", "press build not" }, logs.Skip(logs.Count - 3).ToArray());

            Run("[" + command("GlobalState.SetPauseStateCommand", "'pauseState':'Disable'") + "," + command("GlobalState.FinishGameSessionCommand") + "]");
            Assert.False(expressions.Evaluate(paused));
            Assert.False(expressions.Evaluate(session));
            Assert.Equal(2, sessionChanges);

            // Play time builds up over two seconds of frames and is then written into slot 0. The
            // range allows for the frames already run.
            Engine.RunFor(2f);
            SystemManager.GetSystem<ZalveTec.Savegame.SavegameSystem>().WriteSavegame(0);
            Assert.InRange(globals.GetPlayTime(), 2f, 2.5f);
            // Play time of about 2 s is less than 3, so "played" is the last log.
            Run("[" + when(command("GlobalState.PlaytimeCondition", "'comparisonOperator':'Less','compareTo':" + constFloat(3f)), "played") + "]");
            Assert.Equal("played", logs.Last());
            SystemManager.GetSystem<ZalveTec.Savegame.SavegameSystem>().UnloadSavegameData();
            // Unloading resets play time to 0; loading slot 0 brings back the saved value.
            Assert.Equal(0f, globals.GetPlayTime());
            SystemManager.GetSystem<ZalveTec.Savegame.SavegameSystem>().LoadSavegame(0);
            Assert.InRange(globals.GetPlayTime(), 2f, 2.5f);
        }
    }

    /// <summary>
    /// Savegame slots from writing the files, through loading and clearing them, to a restart.
    /// </summary>
    public class ScriptingSavegameTests : ScriptingTest
    {
        [Fact]
        public void SavegameSlotsWriteTheirFilesLoadThemIntoTheListenersAndClearThem()
        {
            EnterScreen();
            ZalveTec.Savegame.SavegameSystem savegames = SystemManager.GetSystem<ZalveTec.Savegame.SavegameSystem>();
            ZalveTec.Settings.PlayerPrefsSystem prefs = SystemManager.GetSystem<ZalveTec.Settings.PlayerPrefsSystem>();
            VariableSystem variables = SystemManager.GetSystem<VariableSystem>();
            CBIntVariableData gold = Asset<CBIntVariableData>("{'savegameId':'var-gold','value':0}");
            List<string> events = new List<string>();
            savegames.SavegameSaveEvent += () => events.Add("save");
            savegames.SavegameLoadEvent += () => events.Add("load");
            savegames.UnloadSavegameDataEvent += () => events.Add("unload");
            // Slot 3 must not exist before this test writes it.
            Assert.False(savegames.SavegameExists(3));

            variables.Set(gold, 40);
            // Saves gold = 40 into slot 3. The checks below show one data file, one metadata file
            // and the current-savegame pref set to 3.
            Run("[" + command("Savegame.SaveSavegameCommand", "'slotParameter':" + constInt(3)) + "]");
            string folder = Path.Combine(DataPath, "savegames");
            Assert.True(File.Exists(Path.Combine(folder, "slot_3.banana")));
            Assert.Contains("var-gold", File.ReadAllText(Path.Combine(folder, "slot_3.banana")));
            Assert.Contains("timestamp", File.ReadAllText(Path.Combine(folder, "slot_3.metabanana")));
            Assert.Equal(3, prefs.GetInt(new CBDatabaseRef("pref-current-savegame")));

            variables.Set(gold, 99);
            Run("[" + command("Savegame.UnloadSavegameDataCommand") + "]");
            // Unloading resets gold to its default 0, and the unsaved 99 is lost.
            Assert.Equal(0, variables.Evaluate(gold));
            // 'useLastSavegame' loads the slot stored in the current-savegame pref, slot 3, so
            // gold returns to 40.
            Run("[" + command("Savegame.LoadSavegameCommand", "'useLastSavegame':true") + "," +
                when(command("Savegame.SavegameExitsCondition"), "last exists") + "]");
            Assert.Equal(40, variables.Evaluate(gold));
            Assert.Equal("last exists", logs.Last());
            // Each of the three savegame events fired once, in this order.
            Assert.Equal(new[] { "save", "unload", "load" }, events.ToArray());
            EnterScreen();

            // Checks slot 3 through an expression: the constant 3 feeds SavegameExistsElement.
            ZalveTec.Expressions.CBBoolExpressionData slotThree = Expression<ZalveTec.Expressions.CBBoolExpressionData>(graph("slot-three", "Bool",
                node("slot", "Expressions.ConstIntElement", "'intValue':3"), node("slot-exists", "Savegame.SavegameExistsElement", "'slotId':" + refTo("slot"))));
            ZalveTec.Expressions.CBBoolExpressionData lastSlot = Expression<ZalveTec.Expressions.CBBoolExpressionData>(graph("last-slot", "Bool", node("last", "Savegame.LastSavegameExistsElement")));
            Assert.True(slotThree.GetValue());
            // Deleting slot 3 removes its file. Slot 3 was also the last slot used, so the
            // last-savegame check turns false too.
            savegames.ClearSavegame(3);
            Assert.False(File.Exists(Path.Combine(folder, "slot_3.banana")));
            Assert.False(slotThree.GetValue());
            Assert.False(lastSlot.GetValue());

            // Saving the current savegame writes the slot again, so the last-savegame check
            // becomes true.
            Run("[" + command("Savegame.SaveCurrentSavegameCommand") + "," + command("Savegame.ReinitSavegameSystemCommand") + "]");
            Assert.True(lastSlot.GetValue());
            // Resets the engine but keeps the data folder, then boots again, which simulates a
            // restart that must find the earlier files.
            Engine.Reset();
            Engine.SetDataPath(DataPath);
            BootSystems();
            Engine.RunFrame();
            // The restart must not have recorded any exception in the log list.
            Assert.DoesNotContain(LogType.Exception, logTypes);
            // Prefs are loaded first because the current savegame to load is read from the
            // pref-current-savegame pref.
            Run("[" + command("Settings.LoadPlayerPrefsCommand") + "," + command("Savegame.LoadCurrentSavegameCommand") + "]");
            Assert.True(SystemManager.GetSystem<ZalveTec.Savegame.SavegameSystem>().LastSavegameExists());
            Assert.Equal(40, SystemManager.GetSystem<VariableSystem>().Evaluate(gold));
        }
    }

    /// <summary>
    /// Player prefs: their defaults, change events, saving, loading, assigners, conditions and
    /// expression elements.
    /// </summary>
    public class ScriptingPlayerPrefsTests : ScriptingTest
    {
        /// <summary>
        /// Drinks refers to the pref-current-savegame key.
        /// </summary>
        private static readonly CBDatabaseRef Volume = new CBDatabaseRef("pref-music-volume"), Subtitles = new CBDatabaseRef("pref-show-subtitles"),
            Drinks = new CBDatabaseRef("pref-current-savegame"), TextLanguage = new CBDatabaseRef("pref-text-language");

        [Fact]
        public void PrefsStartAtTheirDefaultsAndComeBackAfterASaveAndARestart()
        {
            ZalveTec.Settings.PlayerPrefsSystem prefs = SystemManager.GetSystem<ZalveTec.Settings.PlayerPrefsSystem>();
            List<string> changed = new List<string>();
            prefs.PlayerPrefsChangedEvent += p => changed.Add(p.KeyId);
            // Defaults before any change: volume 0.8, subtitles on, current savegame 0.
            Assert.Equal(0.8f, prefs.GetFloat(Volume));
            Assert.True(prefs.GetBool(Subtitles));
            Assert.Equal(0, prefs.GetInt(Drinks));

            prefs.SetFloat(Volume, 0.25f);
            prefs.SetBool(Subtitles, false);
            prefs.SetInt(Drinks, 4);
            prefs.SetString(TextLanguage, "lang-de");
            // A key that is not in the database raises no change event: the expected list stops at
            // the four known prefs.
            prefs.SetInt(new CBDatabaseRef("pref-unknown"), 1);
            Assert.Equal(new[] { "pref-music-volume", "pref-show-subtitles", "pref-current-savegame", "pref-text-language" }, changed.ToArray());
            // Saved before the restart so that the load command after it can bring the values
            // back.
            prefs.SavePlayerPrefs();

            Engine.Reset();
            Engine.SetDataPath(DataPath);
            BootSystems();
            prefs = SystemManager.GetSystem<ZalveTec.Settings.PlayerPrefsSystem>();
            changed.Clear();
            prefs.PlayerPrefsChangedEvent += p => changed.Add(p.KeyId);
            // After the restart the value is still the default, so prefs are not loaded until the
            // load command runs.
            Assert.Equal(0.8f, prefs.GetFloat(Volume));
            Run("[" + command("Settings.LoadPlayerPrefsCommand") + "]");
            Assert.Equal(0.25f, prefs.GetFloat(Volume));
            Assert.False(prefs.GetBool(Subtitles));
            Assert.Equal(4, prefs.GetInt(Drinks));
            Assert.Equal("lang-de", prefs.GetString(TextLanguage));
            // Loading raises change events for the loaded prefs.
            Assert.Contains("pref-music-volume", changed);
        }

        /// <summary>
        /// Three assigners set the prefs. Then come four conditions, two parameter logs and a save
        /// command, all in one run.
        /// </summary>
        [Fact]
        public void PrefAssignersConditionsElementsAndTheSaveCommandUseThePrefs()
        {
            ZalveTec.Settings.PlayerPrefsSystem prefs = SystemManager.GetSystem<ZalveTec.Settings.PlayerPrefsSystem>();
            string pref(string key) => "'pref':{'KeyId':'" + key + "'}";
            // Trace: volume 0.25 < 0.5 logs "quiet"; subtitles false ≠ true logs "subtitles not";
            // savegame 0 == 0 logs "sober"; vo "lang-fr" logs "french".
            Run("[" + setParameter(command("Settings.FloatPlayerPrefAssigner", pref("pref-music-volume") + ",'setTo':" + constFloat(0.25f))) +
                "," + setParameter(command("Settings.BoolPlayerPrefAssigner", pref("pref-show-subtitles") + ",'setTo':" + constBool(false))) +
                "," + setParameter(command("Settings.StringPlayerPrefAssigner", pref("pref-vo-language") + ",'setTo':" + constString("lang-fr"))) +
                "," + when(command("Settings.FloatPlayerPrefCondition", pref("pref-music-volume") + ",'compareTo':" + constFloat(0.5f) + ",'comparisonOperator':'Less'"), "quiet") +
                "," + when(command("Settings.BoolPlayerPrefCondition", pref("pref-show-subtitles") + ",'compareTo':" + constBool(true) + ",'comparison':'Equal'"), "subtitles") +
                "," + when(command("Settings.IntPlayerPrefCondition", pref("pref-current-savegame") + ",'compareTo':" + constInt(0) + ",'comparisonOperator':'Equal'"), "sober") +
                "," + when(command("Settings.StringPlayerPrefCondition", pref("pref-vo-language") + ",'compareTo':" + constString("lang-fr") + ",'comparisonOperator':'Equal'"), "french") +
                "," + logOf(command("Settings.FloatPlayerPrefActionParameter", pref("pref-music-volume"))) + "," + logOf(command("Settings.BoolPlayerPrefActionParameter", pref("pref-show-subtitles"))) +
                "," + command("Settings.SavePlayerPrefsCommand") + "]");
            // 0.25f.ToString() uses the current culture, so the expected text matches however the
            // log command formats the float.
            Assert.Equal(new[] { "quiet", "subtitles not", "sober", "french", 0.25f.ToString(), "False" }, logs.Skip(logs.Count - 6).ToArray());
            // The save command writes through to Unity's PlayerPrefs under the same keys.
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("pref-music-volume"));
            // The bool is stored as the int 0. The fallback 1 makes sure the 0 comes from the save
            // and not from a missing key.
            Assert.Equal(0, PlayerPrefs.GetInt("pref-show-subtitles", 1));

            prefs.SetInt(Drinks, 3);
            // Trace: drinks 3 > int(0.25) = 0 gives true, and not subtitles(false) gives true, so
            // the graph yields true.
            ZalveTec.Expressions.CBBoolExpressionData rounds = Expression<ZalveTec.Expressions.CBBoolExpressionData>(graph("rounds", "Bool",
                node("r-drinks", "Settings.IntPlayerPrefElement", pref("pref-current-savegame")), node("r-volume", "Settings.FloatPlayerPrefElement", pref("pref-music-volume")),
                node("r-volume-int", "Expressions.FloatToIntElement", "'floatVal':" + refTo("r-volume")), node("r-more", "Expressions.CompareIntsElement", "'intA':" + refTo("r-drinks") + ",'comparisonOp':'Greater','intB':" + refTo("r-volume-int")),
                node("r-subtitles", "Settings.BoolPlayerPrefElement", pref("pref-show-subtitles")), node("r-quiet", "Expressions.NotElement", "'boolValue':" + refTo("r-subtitles")),
                node("r-and", "Expressions.AndElement", "'boolA':" + refTo("r-more") + ",'boolB':" + refTo("r-quiet"))));
            Assert.True(rounds.GetValue());
            // With subtitles on, "not subtitles" becomes false, so the whole and becomes false.
            prefs.SetBool(Subtitles, true);
            Assert.False(rounds.GetValue());
        }
    }

    /// <summary>
    /// Skipping a cutscene, and rebinding or clearing references.
    /// </summary>
    public class ScriptingReferenceTests : ScriptingTest
    {
        [Fact]
        public void SkippingACoroutineStopsItAndCallsItsSkipMethodAndBindingsCanBeReplacedOrCleared()
        {
            ZalveTec.Tests.ExposedMethodTestBehaviour greeter = new GameObject("Greeter").AddComponent<ZalveTec.Tests.ExposedMethodTestBehaviour>();
            Transform pressed = new GameObject("Pressed").transform;
            // Each scale phase takes 1 s, so the coroutine is still scaling when the skip comes.
            ZalveTec.InputModule.SubmitAnimationEventHandler press = Placed<ZalveTec.InputModule.SubmitAnimationEventHandler>("Press",
                ("animatedTransform", pressed), ("submitScale", 2f), ("submitDuration", 1f), ("desubmitScale", 1f), ("desubmitDuration", 1f));
            GameObject first = new GameObject("First"), second = new GameObject("Second"), fallback = new GameObject("Fallback");
            // The coroutine has an onSkip method, and two commands follow it inside the skippable
            // cutscene.
            CBAction action = Action("[{'$type':'ZalveTec.Actions.CBStartCutsceneStatement','isSkippable':true}," +
                command("Actions.StartCoroutineCommand", "'method':{'linkedBehaviour':{'exposedName':'press'},'methodName':'submitAnimation'},'onSkip':{'linkedBehaviour':{'exposedName':'greeter'},'methodName':'GoodbyeWorld'},'wait':true") +
                "," + command("Actions.SetGameObjectActiveCommand", "'gameObjectRef':{'exposedName':'target'},'activeState':false") +
                "," + command("Actions.SetComponentActiveCommand", "'componentRef':{'component':{'exposedName':'pressed'}},'activeState':false") +
                ",{'$type':'ZalveTec.Actions.CBEndCutsceneStatement'}]", ("press", press), ("greeter", greeter), ("target", first), ("pressed", pressed));
            // Rebinds "target" from First to Second before the start, so the deactivate command
            // must hit Second.
            action.SetReferenceValue("target", second);

            Start(action);
            Engine.RunFor(0.3f);
            float midway = pressed.localScale.x;
            // 0.3 s into the 1 s scale-up, the scale lies strictly between 1 and 2.
            Assert.InRange(midway, 1.05f, 1.95f);
            // Skipping stops the coroutine where it is and calls its onSkip method, GoodbyeWorld.
            SystemManager.GetSystem<ActionSystem>().SkipActions();
            Engine.RunFor(0.3f);

            // The scale stays at its mid-way value because the stopped coroutine finishes neither
            // phase.
            Assert.Equal(midway, pressed.localScale.x);
            Assert.Contains("Goodbye, World!", logs);
            // The statements after the coroutine still ran during the skip: the rebound target,
            // Second, was deactivated and First was left alone.
            Assert.True(first.activeSelf);
            Assert.False(second.activeSelf);
            Assert.False(action.IsActive());

            CBAction cleared = Action("[" + command("Actions.SetGameObjectActiveCommand", "'gameObjectRef':{'exposedName':'target'},'activeState':false") + "]", ("target", first));
            // Gives the command an exposed reference with Fallback as its default value.
            Set(Command<SetGameObjectActiveCommand>(cleared), "gameObjectRef", new ExposedReference<GameObject> { exposedName = "target", defaultValue = fallback });
            // With the "target" binding cleared, the reference resolves to its default, so
            // Fallback is deactivated and First stays active.
            cleared.ClearReferenceValue("target");
            Start(cleared);
            Engine.RunFrames(3);
            Assert.True(first.activeSelf);
            Assert.False(fallback.activeSelf);
        }
    }

    /// <summary>
    /// Three states; the tests use the state names as labels.
    /// </summary>
    public enum ScriptingDoorState { Closed, Open, Locked }

    public class ScriptingDoor : StateDrivenFSM<ScriptingDoorState, ScriptingDoor> { }

    public class ScriptingDoorFlow : DataDrivenFSM<ScriptingDoorState, ScriptingDoor> { }

    /// <summary>A state behaviour that notes when it enters and exits.</summary>
    public class ScriptingDoorStateNote : AStateBehaviour<ScriptingDoorState, ScriptingDoor>
    {
        /// <summary>
        /// Static, so the notes are shared by every behaviour and every test; each test clears it
        /// first.
        /// </summary>
        public static readonly List<string> Notes = new List<string>();
        public string Label;

        /// <summary>
        /// " disabled" appears only if the behaviour is still disabled when Enter runs. The
        /// expected notes have no such suffix, so the machine enables a behaviour before Enter.
        /// </summary>
        public override void Enter(ScriptingDoorState fromState) { Notes.Add("enter " + Label + " from " + fromState + (enabled ? "" : " disabled")); }
        /// <summary>
        /// " enabled" appears only if the behaviour is still enabled when Exit runs. The expected
        /// notes lack it, so the machine disables a behaviour before Exit.
        /// </summary>
        public override void Exit(ScriptingDoorState toState) { Notes.Add("exit " + Label + " to " + toState + (enabled ? " enabled" : "")); }
    }

    /// <summary>
    /// State machine tests: enter and exit notes, and the order of transitions.
    /// </summary>
    public class ScriptingStateMachineTests : GameTest
    {
        /// <summary>
        /// Adds one note behaviour for each enum value, labelled with that value's name.
        /// </summary>
        private static void states<M>(M machine) where M : AStateMachine<ScriptingDoorState, ScriptingDoor>
        {
            foreach (ScriptingDoorState state in Enum.GetValues(typeof(ScriptingDoorState)))
            {
                machine.AddBehaviour<ScriptingDoorStateNote>(state).Label = state.ToString();
            }
        }

        /// <summary>
        /// The initial state enters "from" itself. Changing to the current state adds no notes, so
        /// only three notes appear.
        /// </summary>
        [Fact]
        public void StateDrivenMachineExitsTheOldStateAndEntersTheNewOne()
        {
            ScriptingDoorStateNote.Notes.Clear();
            ScriptingDoor door = AStateMachine<ScriptingDoorState, ScriptingDoor>.Create<ScriptingDoor>(new GameObject("Door"));
            states(door);
            door.SetInitialState(ScriptingDoorState.Closed);
            // A second behaviour for a state that already has one is refused with null.
            Assert.Null(door.AddBehaviour<ScriptingDoorStateNote>(ScriptingDoorState.Open));

            door.ChangeState(ScriptingDoorState.Open);
            door.ChangeState(ScriptingDoorState.Open);

            Assert.Equal(ScriptingDoorState.Open, door.CurrentState);
            Assert.Equal(new[] { "enter Closed from Closed", "exit Closed to Open", "enter Open from Closed" }, ScriptingDoorStateNote.Notes.ToArray());
            // Only the current state's behaviour is left enabled.
            Assert.True(door.GetComponents<ScriptingDoorStateNote>().Single(n => n.enabled).Label == "Open");
        }

        /// <summary>
        /// A transition fires only once its condition holds. An automatic transition fires at once,
        /// so Locked → Open → Closed happens within one frame.
        /// </summary>
        [Fact]
        public void DataDrivenMachineTakesTheFirstTransitionWhoseConditionHoldsEachFrame()
        {
            ScriptingDoorStateNote.Notes.Clear();
            bool unlocked = false;
            ScriptingDoorFlow door = AStateMachine<ScriptingDoorState, ScriptingDoor>.Create<ScriptingDoorFlow>(new GameObject("Door"));
            states(door);
            door.AddTransition(ScriptingDoorState.Locked, ScriptingDoorState.Open, () => unlocked);
            door.AddAutomaticTransition(ScriptingDoorState.Open, ScriptingDoorState.Closed);
            door.SetInitialState(ScriptingDoorState.Locked);

            // Two frames with the condition false leave the door Locked.
            Engine.RunFrames(2);
            Assert.Equal(ScriptingDoorState.Locked, door.CurrentState);
            unlocked = true;
            // One frame: unlocking takes Locked → Open, and the automatic transition then takes
            // Open → Closed.
            Engine.RunFrame();

            Assert.Equal(ScriptingDoorState.Closed, door.CurrentState);
            Assert.Equal(new[] { "enter Locked from Locked", "exit Locked to Open", "enter Open from Locked", "exit Open to Closed", "enter Closed from Open" }, ScriptingDoorStateNote.Notes.ToArray());

            // Automatic transitions both ways: a frame ends after one round instead of looping.
            ScriptingDoorFlow swing = AStateMachine<ScriptingDoorState, ScriptingDoor>.Create<ScriptingDoorFlow>(new GameObject("Swing"));
            states(swing);
            swing.AddAutomaticTransition(ScriptingDoorState.Closed, ScriptingDoorState.Open);
            swing.AddAutomaticTransition(ScriptingDoorState.Open, ScriptingDoorState.Closed);
            swing.SetInitialState(ScriptingDoorState.Closed);
            // Runs the frame on a worker thread with a 5 s limit. If the automatic transitions
            // kept looping, Wait would return false and the test would fail instead of hanging.
            // One round moves Closed → Open only.
            Assert.True(System.Threading.Tasks.Task.Run(() => Engine.RunFrame()).Wait(5000));
            Assert.Equal(ScriptingDoorState.Open, swing.CurrentState);
        }
    }

    /// <summary>
    /// Runs the program's entry point on scripted console input.
    /// </summary>
    public class ScriptingBootTests : GameTest
    {
        [Fact]
        public void StartBootsTheSystemsAndRunsInputWithoutAnException()
        {
            // The real stdin is kept so that the finally block can restore it even when the
            // assertion fails.
            TextReader stdin = Console.In;
            // Three input lines: a Space key, an Escape key and a click at 10,10.
            Console.SetIn(new StringReader("Space\nEscape\nclick 10 10\n"));
            try
            {
                // Main must return 0 after reading all the input.
                Assert.Equal(0, Start.Program.Main());
            }
            finally
            {
                Console.SetIn(stdin);
            }
        }
    }

    /// <summary>
    /// The quest system's lists of givers, quests and log entries.
    /// </summary>
    public class ScriptingQuestTests : GameTest
    {
        [Fact]
        public void QuestSystemListsGiversQuestsAndUnlockedLogEntriesLocalised()
        {
            BootSystems();
            Engine.RunFrame();
            QuestSystem quests = SystemManager.GetSystem<QuestSystem>();

            List<QuestGiverData> givers = quests.GetQuestGivers();
            // Givers come in this order, with the sprite named after each giver.
            Assert.Equal(new[] { "giver-pi", "giver-bartender" }, givers.Select(g => g.giverReference.KeyId).ToArray());
            Assert.Equal(new[] { "Pi", "Bartender" }, givers.Select(g => g.giverSprite.name).ToArray());

            // The bartender gives exactly one quest.
            QuestData bar = Assert.Single(quests.GetQuests(new CBDatabaseRef("giver-bartender")));
            Assert.Equal("quest-bar", bar.questReference.KeyId);
            Assert.Equal("Find the bar", bar.questName);
            Assert.False(bar.questDone);
            // Before the variable is set, only the first log entry is unlocked.
            Assert.Equal(new[] { "Someone mentioned a bar." }, quests.GetQuestEntries(bar.questReference).Select(e => e.entryName).ToArray());

            // Setting BarFound to true finishes the quest and unlocks the second entry. The checks
            // follow with no frame in between.
            SystemManager.GetSystem<VariableSystem>().Set(Resources.Load<CBBoolVariableData>("Variables/BarFound"), true);

            Assert.True(quests.GetQuests(new CBDatabaseRef("giver-bartender"))[0].questDone);
            Assert.Equal(new[] { "log-bar-1", "log-bar-2" }, quests.GetQuestEntries(bar.questReference).Select(e => e.questEntryReference.KeyId).ToArray());
            Assert.Equal(new[] { "Someone mentioned a bar.", "The bar is on the pier." }, quests.GetQuestEntries(bar.questReference).Select(e => e.entryName).ToArray());
        }
    }
}
