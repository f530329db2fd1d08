/*
 * Exercises the world tools of a Unity game through xUnit: pathfinding agents, knowledge, cameras,
 * fades, audio, visual effects, mesh combining, game-logic helpers, material parameters and 2D
 * geometry. The abstract base boots the game systems and records every log message, and its
 * helpers build scene objects before they wake and start actions written as JSON. Most tests build
 * a scene, start actions through the action system, step the engine clock with Engine.RunFrame,
 * RunFor or RunUntil, then assert on transforms, component state and the recorded log. A test
 * action ends with a log command, so finding its text in the log shows the statements before it
 * finished. The geometry class does not boot anything and calls the polygon helpers directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using ZalveTec.Actions;
using ZalveTec.AI;
using ZalveTec.Audio;
using ZalveTec.Cameras;
using ZalveTec.Expressions;
using ZalveTec.Fade;
using ZalveTec.GFX;
using ZalveTec.GameLogic;
using ZalveTec.Savegame;
using ZalveTec.SceneTools;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace Game.Tests
{
    /// <summary>The boot object running, a log of the messages, and scene set-up helpers.</summary>
    public abstract class WorldToolsTest : GameTest
    {
        /// <summary>
        /// Collects the text of each message Unity logs while the test runs; the log command from
        /// the log helper writes here, and tests check these strings to see that an action reached
        /// its last statement. xUnit builds a new instance for each test, so each test starts with
        /// an empty list.
        /// </summary>
        protected readonly List<string> logs = new List<string>();

        /// <summary>
        /// Runs the systems for one frame before the handler is attached, so messages logged during
        /// boot are not recorded and tests only see what their own actions log.
        /// </summary>
        protected WorldToolsTest()
        {
            BootSystems();
            Engine.RunFrame();
            // Only the message text is kept; the stack trace and log type are dropped, so tests
            // match whole messages only.
            Application.logMessageReceived += (condition, stack, type) => logs.Add(condition);
        }

        /// <summary>
        /// Formats with the invariant culture so a value such as 0.8 always prints with a dot and
        /// the JSON built around it stays valid whatever the machine's culture is.
        /// </summary>
        protected static string F(float value) => value.ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// Builds a log command statement whose constant string is the message, placed into the
        /// JSON as given; for example log("done") logs exactly "done", which tests then count or
        /// look for in logs.
        /// </summary>
        protected static string log(string message) => "{'$type':'ZalveTec.Actions.CBLogCommand','message':{'$type':'ZalveTec.Actions.CBConstantStringParameter','constValue':'" + message + "'}}";

        /// <summary>Runs the statements (JSON list items, ' for ") as an action started through the action system.</summary>
        protected static CBAction Run(string statements, params (string name, UnityEngine.Object value)[] bindings)
        {
            // Action receives a JSON list, so the comma-separated statements are wrapped in
            // brackets, and each binding pairs an exposedName used in the JSON with the scene
            // object it resolves to.
            CBAction action = Action("[" + statements + "]", bindings);
            SystemManager.GetSystem<ActionSystem>().StartAction(action);
            // Two frames let the action start and carry out statements that do not wait, so right
            // after Run the tests expect instant commands such as stop, set or align to have taken
            // effect already.
            Engine.RunFrames(2);
            return action;
        }

        /// <summary>The action's first statement of the type, to give it the scene references the scene would.</summary>
        protected static T Command<T>(CBAction action) where T : CBActionStatement
        {
            // Reads the action's non-public statement list by field name and takes the first
            // statement of type T; it throws if the action holds no statement of that type.
            return ((CBActionStatements)Get(action, "actionStatements")).Statements.OfType<T>().First();
        }

        /// <summary>A scene object at the position with the component, its serialized fields set as the scene holds them, then activated.</summary>
        protected static T Placed<T>(string name, Vector3 position, params (string field, object value)[] fields) where T : Component
        {
            // Builds a new object, or reuses a component of type T already on it, and writes each
            // named serialized field through Set before the object becomes active.
            GameObject go = new GameObject(name);
            // The object stays inactive while its fields are written because Unity puts off Awake
            // and OnEnable on an inactive object until it is activated, so the component wakes
            // with the values already in place.
            go.SetActive(false);
            go.transform.position = position;
            // Reuses a component of type T if the object already has one, and otherwise adds it.
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            foreach (var f in fields)
            {
                Set(component, f.field, f.value);
            }
            // Activating last runs Awake and OnEnable with the fields set, as a scene load would.
            go.SetActive(true);
            return component;
        }
    }

    /// <summary>
    /// Drives a navigation agent over a polygon map through the agent commands and through direct
    /// calls. Each test builds its own map, agent and waypoints, and the map is made current either
    /// by the set-map statement or by calling the pathfinding system.
    /// </summary>
    public class WorldToolsWalkTests : WorldToolsTest
    {
        /// <summary>
        /// Statement that makes the object bound as "map" the current pathfinding map; the walk
        /// tests put it first in their first action.
        /// </summary>
        private static string setMap => "{'$type':'ZalveTec.AI.SetPathfindingMapCommand','map':{'exposedName':'map'}}";
        /// <summary>
        /// Builds an agent command for the object bound as "larry"; extra is spliced in after the
        /// agent field, so it must start with a comma.
        /// </summary>
        private static string agentCommand(string type, string extra = "") => "{'$type':'ZalveTec.AI." + type + "','agent':{'exposedName':'larry'}" + extra + "}";

        /// <summary>A 10 by 10 room with a pillar that reaches nearer to the walk's line from above than from below.</summary>
        private static PolygonalMapXY walkMap()
        {
            // The outer square runs from (0,0) to (10,10) and the hole from (4,3) to (6,6.5); an
            // agent crossing at y = 5 passes 1.5 below the hole's top edge and 2 above its bottom
            // edge.
            PolygonWithHoles2 room = new PolygonWithHoles2(
                new[] { new Vector3(0, 0), new Vector3(10, 0), new Vector3(10, 10), new Vector3(0, 10) },
                new[] { new[] { new Vector3(4, 3), new Vector3(6, 3), new Vector3(6, 6.5f), new Vector3(4, 6.5f) } });
            PolygonalMapXYData data = ScriptableObject.CreateInstance<PolygonalMapXYData>();
            // Stores the triangulated mesh, the visibility graph between corners and the boundary,
            // all computed from the same polygon, as the map's single polygon entry.
            data.Polygons.Add(new PolygonalMapXYPolygonData(PolygonTools.PolygonToMesh(room), PolygonTools.ComputeVisibilityGraph(room), PolygonTools.GetBoundary(room)));
            // The map data is written before the map component wakes, so the map is usable as soon
            // as Placed returns.
            return Placed<PolygonalMapXY>("Walk map", Vector3.zero, ("mapData", data));
        }

        /// <summary>
        /// Builds an agent at the given point on the z = 0 plane, kept inactive until the
        /// NavigationAgent is wired to its movement target, so it wakes with that reference already
        /// set.
        /// </summary>
        private static NavigationAgent agent(float x, float y)
        {
            GameObject larry = new GameObject("Larry");
            larry.SetActive(false);
            larry.transform.position = new Vector3(x, y, 0f);
            SimpleNavAgentTarget feet = larry.AddComponent<SimpleNavAgentTarget>();
            NavigationAgent navigation = larry.AddComponent<NavigationAgent>();
            // Links the agent to the SimpleNavAgentTarget that moves its transform.
            Set(navigation, "navAgentMovementController", feet);
            larry.SetActive(true);
            return navigation;
        }

        /// <summary>
        /// A waypoint at a point in the plane with the facing the agent is to take there, Front
        /// unless given.
        /// </summary>
        private static Waypoint waypoint(string name, float x, float y, AgentAlignmentEnum alignment = AgentAlignmentEnum.Front)
        {
            return Placed<Waypoint>(name, new Vector3(x, y, 0f), ("alignment", alignment));
        }

        private static void near(float x, float y, Transform t)
        {
            // Passes when the transform is within 0.02 units of the point in x and y; z is ignored
            // and the failure message shows where it actually stood.
            Assert.True(Vector2.Distance(new Vector2(x, y), t.position) < 0.02f, "at " + t.position + ", not (" + x + ", " + y + ")");
        }

        [Fact]
        public void AgentWalksAroundTheHoleByTheShorterSideToTheWaypointAndTheActionWaitsForIt()
        {
            PolygonalMapXY map = walkMap();
            NavigationAgent larry = agent(2, 5);
            Waypoint bar = waypoint("Bar door", 8, 5, AgentAlignmentEnum.Back);
            // Counts DestinationReachedEvent raises so the test can show the arrival is reported
            // exactly once.
            int reached = 0;
            larry.DestinationReachedEvent += () => reached++;

            // Set map, send to the waypoint with wait, then log: "arrived" can only be logged
            // after the send command stops waiting, which is when the agent reaches the bar door.
            CBAction walk = Run(setMap + "," + agentCommand("SendAgentToWaypointCommand", ",'waypoint':{'exposedName':'bar'},'wait':true") + "," + log("arrived"),
                ("map", map), ("larry", larry), ("bar", bar));
            // Start values are the room's far edges, so the first frame's y replaces both.
            float highest = 0f, lowest = 10f;
            // Tracks the highest and lowest y the agent reaches on every frame until the action
            // ends, with 1000 as the limit passed to RunUntil.
            Assert.True(Engine.RunUntil(() =>
            {
                highest = Mathf.Max(highest, larry.transform.position.y);
                lowest = Mathf.Min(lowest, larry.transform.position.y);
                return !walk.IsActive();
            }, 1000));

            near(8, 5, larry.transform);
            // The shorter detour from (2,5) to (8,5) goes over the top of the hole at y = 6.5 (1.5
            // up) instead of under it at y = 3 (2 down), so the highest point is 6.5.
            Assert.Equal(6.5f, highest, 1);
            // A lowest y of 5 shows the agent never dipped below its starting line, meaning it did
            // not take the lower side at any point.
            Assert.Equal(5f, lowest, 1);
            Assert.Equal(1, reached);
            Assert.Contains("arrived", logs);
            // Once arrived the agent must no longer count as moving.
            Assert.False(larry.IsMoving());
        }

        [Fact]
        public void AgentFollowsThePathCornerByCornerAndHoldsStillWhilePaused()
        {
            PolygonalMapXY map = walkMap();
            // From (2,1) the route goes up to (2,8) and then across to (8,8), both legs inside the
            // room and clear of the hole.
            NavigationAgent larry = agent(2, 1);
            WaypointPath route = Placed<WaypointPath>("Route", Vector3.zero, ("corners", new List<Waypoint> { waypoint("Up", 2, 8), waypoint("Across", 8, 8) }));
            int reached = 0;
            larry.DestinationReachedEvent += () => reached++;
            CBAction walk = Run(setMap + "," + agentCommand("SendAgentAlongPathCommand", ",'waypointPath':{'exposedName':'route'},'wait':true") + "," + log("at the end"),
                ("map", map), ("larry", larry), ("route", route));
            // Two seconds of walking leaves the agent partway along the route before the pause is
            // sent.
            Engine.RunFor(2f);

            Run(agentCommand("PauseAgentMovementCommand"), ("larry", larry));
            // Position taken right after the pause command has run its two frames.
            Vector3 pausedAt = larry.transform.position;
            Engine.RunFor(1f);
            // A further second of engine time must not move the agent at all while paused.
            Assert.Equal(pausedAt, larry.transform.position);
            // Pausing keeps the movement going in the agent's state: it reports paused and still
            // moving at once.
            Assert.True(larry.IsPaused() && larry.IsMoving());

            Run(agentCommand("ResumeAgentMovementCommand"), ("larry", larry));
            // x only rises above 2.01 once the agent has turned the first corner at (2,8) and
            // heads for (8,8), so the agent is just past that corner here.
            Assert.True(Engine.RunUntil(() => larry.transform.position.x > 2.01f, 1000));
            near(2, 8, larry.transform);
            // Passing an intermediate corner does not raise DestinationReachedEvent; only the
            // path's end does.
            Assert.Equal(0, reached);
            Assert.True(Engine.RunUntil(() => !walk.IsActive(), 1000));

            near(8, 8, larry.transform);
            // Reaching the last corner raises the event once and ends the waiting action.
            Assert.Equal(1, reached);
            Assert.Contains("at the end", logs);
        }

        [Fact]
        public void StoppingEndsTheWaitAndSettingOnAWaypointPlacesTheAgentThere()
        {
            PolygonalMapXY map = walkMap();
            NavigationAgent larry = agent(1, 1);
            Waypoint far = waypoint("Far corner", 9, 9), door = waypoint("Door", 9, 1);
            int changed = 0;
            larry.DestinationChangedEvent += () => changed++;
            // Sent without wait, so this action finishes while the agent is still walking toward
            // (9,9).
            Run(setMap + "," + agentCommand("SendAgentToWaypointCommand", ",'waypoint':{'exposedName':'far'}"), ("map", map), ("larry", larry), ("far", far));
            // A separate action that stays active until the agent stops, and logs "stopped" once
            // it does.
            CBAction waiting = Run(agentCommand("WaitUntilAgentHasStoppedCommand") + "," + log("stopped"), ("larry", larry));
            Engine.RunFor(0.5f);
            // Half a second in, the agent is still walking, so the waiting action must still be
            // active.
            Assert.True(waiting.IsActive());

            // Stopping the agent is what must release the other action's wait.
            Run(agentCommand("StopAgentCommand"), ("larry", larry));
            Vector3 stoppedAt = larry.transform.position;
            // A few frames give the waiting action time to see the stop and run its log statement.
            Engine.RunFrames(3);

            Assert.False(waiting.IsActive());
            Assert.Contains("stopped", logs);
            // DestinationChangedEvent fired once for the send; stopping did not raise it again.
            Assert.Equal(1, changed);
            // The agent stays where it was stopped instead of drifting on.
            Assert.Equal(stoppedAt, larry.transform.position);

            // Places the agent directly on the door waypoint and then turns it to face left, in
            // one action.
            Run(agentCommand("SetAgentToWaypointCommand", ",'waypoint':{'exposedName':'door'}") + "," + agentCommand("AlignAgentCommand", ",'alignment':'Left'"), ("larry", larry), ("door", door));
            // Setting on a waypoint teleports the agent to it, without walking.
            near(9, 1, larry.transform);
            // The two commands together log "Set Alignment!" twice.
            Assert.Equal(2, logs.Count(l => l == "Set Alignment!"));
            // Neither placing nor aligning counts as a destination change.
            Assert.Equal(1, changed);
        }

        [Fact]
        public void TargetsOffTheMapAreClampedToItsEdgeAndDirectionsTurnToTheNearestOfEightFacings()
        {
            PolygonalMapXY map = walkMap();
            NavigationAgent larry = agent(2, 5);
            // Makes the map current directly, without an action, because this test calls the
            // agent's methods itself.
            SystemManager.GetSystem<PathfindingSystem>().SetPathFindingMap(map);

            // (4.5,5) lies inside the hole spanning x from 4 to 6; coming from (2,5) the agent
            // stops at (4,5), the nearest point on the hole's left edge.
            larry.SetTarget(new Vector3(4.5f, 5f), AgentTargetTypeEnum.Position);
            Assert.True(Engine.RunUntil(() => !larry.IsMoving(), 1000));
            near(4f, 5f, larry.transform);

            // (-3,5) lies beyond the room's left wall, so the walk ends on the wall at (0,5).
            larry.SetTarget(new Vector3(-3f, 5f), AgentTargetTypeEnum.Direction);
            Assert.True(Engine.RunUntil(() => !larry.IsMoving(), 1000));
            near(0f, 5f, larry.transform);

            // Down and to the left, (-1,-0.8), maps to DiagonalFrontLeft, so negative y counts as
            // front.
            Assert.Equal(AgentAlignmentEnum.DiagonalFrontLeft, new Vector3(-1f, -0.8f).GetAlignment());
            // Mostly upward, (0.3,1), maps to Back, the facing on the positive y side.
            Assert.Equal(AgentAlignmentEnum.Back, new Vector2(0.3f, 1f).GetAlignment());
            // For every facing, turning it into a direction vector and back must give the same
            // facing, so the eight directions and the mapping agree.
            foreach (AgentAlignmentEnum facing in Enum.GetValues(typeof(AgentAlignmentEnum)))
            {
                Assert.Equal(facing, facing.GetDirection().GetAlignment());
            }
        }
    }

    /// <summary>
    /// Reveals a knowledge entry to an inventory and checks that a condition, a bool expression and
    /// the savegame all see it.
    /// </summary>
    public class WorldToolsKnowledgeTests : WorldToolsTest
    {
        /// <summary>
        /// Reveal statement for the bar-location knowledge in the inventory keyed kinventory-larry.
        /// </summary>
        private const string Reveal = "{'$type':'ZalveTec.AI.RevealKnowledgeCommand','knowledgeInventory':{'KeyId':'kinventory-larry'},'knowledge':{'KeyId':'knowledge-bar-location'}}";
        /// <summary>
        /// The inventory and knowledge fields shared by the condition and the expression element,
        /// spliced into their JSON.
        /// </summary>
        private const string KnowsBar = "'knowledgeInventory':{'KeyId':'kinventory-larry'},'knowledge':{'KeyId':'knowledge-bar-location'}";

        [Fact]
        public void RevealedKnowledgeIsReadByConditionsAndExpressionsAndKeptInTheSavegame()
        {
            EnterScreen();
            KnowsCondition knowsBar = Asset<KnowsCondition>("{" + KnowsBar + "}");
            // With 'not' set this condition reads false only while the own-name knowledge is
            // known, so its false result shows that knowledge is already held at the start and is
            // still held after the load.
            KnowsCondition forgotOwnName = Asset<KnowsCondition>("{'knowledgeInventory':{'KeyId':'kinventory-larry'},'knowledge':{'KeyId':'knowledge-own-name'},'not':true}");
            // The expression data carries '$id' names and its element and result point back to it
            // by '$ref', so the JSON builds one connected object graph; the data is then read from
            // the condition's expression field.
            CBBoolExpressionData knowsExpression = (CBBoolExpressionData)Get(Asset<CBBoolExpressionCondition>("{'expression':{'$id':'knows','elements':[{'$id':'element','$type':'ZalveTec.AI.KnowsElement','expr':{'$ref':'#knows'}," + KnowsBar +
                "}],'result':{'$type':'ZalveTec.Expressions.CBBoolResultElement','expr':{'$ref':'#knows'},'result':{'$ref':'#element'}}}}"), "expression");
            int changes = 0;
            // Counts each time the expression system reports this expression's value as changed.
            SystemManager.GetSystem<ExpressionSystem>().RegisterExpressionChangedCallback(knowsExpression, () => changes++);
            Assert.False(knowsBar.GetValue());
            Assert.False(forgotOwnName.GetValue());
            Assert.False(knowsExpression.GetValue());

            // The same knowledge is revealed twice in one action, to check a repeat reveal causes
            // no second change.
            Run(Reveal + "," + Reveal);

            Assert.True(knowsBar.GetValue());
            Assert.True(knowsExpression.GetValue());
            // Only the first reveal changes the value, so the callback fires once.
            Assert.Equal(1, changes);

            SavegameSystem savegames = SystemManager.GetSystem<SavegameSystem>();
            // Writes slot 1, then clears the loaded data; the condition falls back to false, which
            // shows the value came from savegame data.
            savegames.WriteSavegame(1);
            savegames.UnloadSavegameData();
            Assert.False(knowsBar.GetValue());
            // Loading slot 1 brings the revealed knowledge back and leaves the own-name state as
            // it was.
            savegames.LoadSavegame(1);
            Assert.True(knowsBar.GetValue());
            Assert.False(forgotOwnName.GetValue());
        }
    }

    /// <summary>
    /// Builds camera collections and checks how the camera system hands out their slots,
    /// letterboxes, clears, fades and switches cameras, and how cameras follow input.
    /// </summary>
    public class WorldToolsCameraTests : WorldToolsTest
    {
        /// <summary>
        /// Fetched from the system manager on every use.
        /// </summary>
        private CameraSystem cameras => SystemManager.GetSystem<CameraSystem>();

        /// <summary>
        /// Creates a Unity camera and the CameraComponent that wraps it, with forceAspectRatio
        /// written into its serialized field.
        /// </summary>
        private static CameraComponent camera(string name, Vector3 position = default(Vector3), bool forceAspectRatio = false)
        {
            Camera lens = new GameObject(name).AddComponent<Camera>();
            lens.transform.position = position;
            CameraComponent component = lens.gameObject.AddComponent<CameraComponent>();
            Set(component, "camera", lens);
            Set(component, "forceAspectRatio", forceAspectRatio);
            return component;
        }

        /// <summary>
        /// Builds a collection whose main cameras list holds main, set to activate its cameras when
        /// enabled and deactivate them when disabled; slots name serialized fields such as
        /// useUICamera and uiCamera, written while the object is inactive.
        /// </summary>
        private static CameraCollection collection(string name, CameraComponent main, params (string field, object value)[] slots)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            CameraCollection set = go.AddComponent<CameraCollection>();
            set.MainCameras.Add(main);
            Set(set, "activateWhenEnabled", true);
            Set(set, "deactivateWhenDisabled", true);
            foreach (var slot in slots)
            {
                Set(set, slot.field, slot.value);
            }
            // Activation is what hands the collection to the camera system.
            go.SetActive(true);
            return set;
        }

        /// <summary>
        /// The tests here change the screen size, so each one ends by putting it back to 1920 by
        /// 1080.
        /// </summary>
        public override void Dispose()
        {
            Screen.SetResolution(1920, 1080, false);
            base.Dispose();
        }

        [Fact]
        public void CollectionTakesOverTheSlotsItUsesLetterboxesAndSettingNoneRestoresTheDefaults()
        {
            List<Vector2> sizes = new List<Vector2>();
            // Records every size the camera system reports, so the last one can be compared to the
            // resolution set below.
            cameras.ScreenSizeChangedEvent += size => sizes.Add(size);
            Screen.SetResolution(1440, 1080, false);
            CameraComponent main = camera("Main", new Vector3(0, 0, -10)), ui = camera("UI"), clear = camera("Clear");
            // A UI canvas whose world camera should follow the active collection's UI slot.
            Canvas hud = Placed<UICameraCanvas>("HUD", Vector3.zero).GetComponent<Canvas>();
            // A billboard at z = 5 in front of the main camera at z = -10.
            Transform sign = Placed<CameraBillboard>("Sign", new Vector3(0, 0, 5)).transform;

            CameraCollection street = collection("Street", main, ("useUICamera", true), ("uiCamera", ui), ("useClearCamera", true), ("clearCamera", clear));
            // 'clearClor' is the field name the command's JSON uses.
            Run("{'$type':'ZalveTec.Cameras.SetClearCameraColor','clearClor':{'r':0.2,'g':0.4,'b':0.6,'a':1}}");
            cameras.SetClippingPlanes(0.5f, 50f);

            Assert.Same(street, cameras.GetCameraCollection());
            Assert.Same(ui, cameras.UICamera);
            Assert.Same(ui.Camera, hud.worldCamera);
            // At 1440 by 1080 a 16:9 area as wide as the screen is 810 pixels high, 0.75 of the
            // height, leaving (1 - 0.75) / 2 = 0.125 above and below.
            Assert.Equal(new Rect(0f, 0.125f, 1f, 0.75f), main.Camera.rect);
            Assert.Equal(0.5f, main.Camera.nearClipPlane);
            Assert.Equal(50f, main.Camera.farClipPlane);
            Assert.Equal(CameraClearFlags.SolidColor, clear.Camera.clearFlags);
            Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1f), clear.Camera.backgroundColor);
            Assert.Equal(new Vector2(1440, 1080), sizes.Last());
            // The billboard's forward points along -z, which is the direction from the billboard
            // toward the camera.
            Assert.True((sign.forward - Vector3.back).magnitude < 1e-4f);

            // 'none' is not bound to any object, so the command sets no camera and the collection
            // is released.
            Run("{'$type':'ZalveTec.Cameras.SetCamera','cameraComponent':{'exposedName':'none'}}");

            Assert.Null(cameras.GetCameraCollection());
            Assert.Null(cameras.UICamera);
            // The deactivate-when-disabled behaviour turns off all three cameras of the released
            // collection.
            Assert.False(main.gameObject.activeSelf || ui.gameObject.activeSelf || clear.gameObject.activeSelf);
            // The HUD canvas keeps the UI camera it was given; releasing does not clear it.
            Assert.Same(ui.Camera, hud.worldCamera);
        }

        [Fact]
        public void EyeCamerasMoveTogetherAndPostUIAndFadeSlotsFollowTheCollection()
        {
            // The two eyes are plain cameras handed to one EyeCameraComponent that should switch
            // and set them together.
            Camera left = new GameObject("Left eye").AddComponent<Camera>(), right = new GameObject("Right eye").AddComponent<Camera>();
            EyeCameraComponent eyes = Placed<EyeCameraComponent>("Eyes", Vector3.zero, ("leftCamera", left), ("rightCamera", right), ("forceAspectRatio", true));
            CameraComponent overlay = camera("Overlay"), fader = camera("Fader");
            Canvas tooltips = Placed<PostUICameraCanvas>("Tooltips", Vector3.zero).GetComponent<Canvas>();
            // A skybox material that the clear slot should apply to both eyes.
            Material night = new Material(Shader.Find("Skybox/Night"));
            // A square screen, used to check the letterbox of a camera with forceAspectRatio.
            Screen.SetResolution(1080, 1080, false);

            // The eye component fills the clear slot, with post-UI and fade slots beside it; the
            // main camera is a plain one.
            CameraCollection vr = collection("VR", camera("Main"), ("useClearCamera", true), ("clearCamera", eyes), ("usePostUICamera", true), ("postUICamera", overlay), ("useFadeCamera", true), ("fadeCamera", fader));
            cameras.SetClearSkybox(night);

            Assert.True(left.gameObject.activeSelf && right.gameObject.activeSelf);
            Assert.Same(overlay.Camera, tooltips.worldCamera);
            Assert.Same(fader, cameras.FadeCamera);
            foreach (Camera eye in new[] { left, right })
            {
                Assert.Equal(CameraClearFlags.Skybox, eye.clearFlags);
                Assert.Same(night, eye.GetComponent<Skybox>().material);
                // On a 1080 square screen a 16:9 area is 607.5 pixels high, 0.5625 of the height,
                // leaving 0.21875 above and below.
                Assert.Equal(new Rect(0f, 0.21875f, 1f, 0.5625f), eye.rect);
            }

            // Deactivating the collection's object must switch off every camera in its slots and
            // empty the clear and fade slots.
            vr.gameObject.SetActive(false);
            Assert.False(left.gameObject.activeSelf || right.gameObject.activeSelf || overlay.gameObject.activeSelf || fader.gameObject.activeSelf);
            Assert.Null(cameras.ClearCamera);
            Assert.Null(cameras.FadeCamera);
        }

        [Fact]
        public void CameraSwitchStepsThroughItsCamerasByKeyAndGamepadLookTurnsByTheSticks()
        {
            Camera[] views = { new GameObject("A").AddComponent<Camera>(), new GameObject("B").AddComponent<Camera>(), new GameObject("C").AddComponent<Camera>() };
            // Three views with the middle one as default; Tab steps forward and Backspace, set
            // through the PreviousCamera field, steps back.
            Placed<CameraSwitch>("Switch", Vector3.zero, ("Cameras", views), ("DefaultCamera", views[1]), ("ActivateOnStart", true),
                ("NextCameraKeys", new[] { KeyCode.Tab }), ("PreviousCamera", new[] { KeyCode.Backspace }));
            Engine.RunFrame();
            // On start only the default view B is active.
            Assert.Equal(new[] { false, true, false }, views.Select(v => v.gameObject.activeSelf).ToArray());

            Input.QueueEvent("Tab");
            Engine.RunFrame();
            // Tab moves from B to C.
            Assert.Equal(new[] { false, false, true }, views.Select(v => v.gameObject.activeSelf).ToArray());
            Input.QueueEvent("Tab");
            Engine.RunFrames(2);
            Input.QueueEvent("Backspace");
            Engine.RunFrame();
            // Tab from C wraps round to A, then Backspace steps back from A to C, so C is active
            // again.
            Assert.Equal(new[] { false, false, true }, views.Select(v => v.gameObject.activeSelf).ToArray());
            // A key held down across three frames counts as one press: from C the switch steps
            // once, wrapping to A.
            Input.QueueEvent("down Tab");
            Engine.RunFrames(3);
            Input.QueueEvent("up Tab");
            Assert.Equal(new[] { true, false, false }, views.Select(v => v.gameObject.activeSelf).ToArray());

            Camera[] others = { new GameObject("D").AddComponent<Camera>(), new GameObject("E").AddComponent<Camera>() };
            // No default camera and no keys set.
            Placed<CameraSwitch>("Switch without default", Vector3.zero, ("Cameras", others), ("NextCameraKeys", new KeyCode[0]), ("PreviousCamera", new KeyCode[0]));
            Engine.RunFrame();
            // Without a default the first camera in the list is the one made active.
            Assert.Equal(new[] { true, false }, others.Select(v => v.gameObject.activeSelf).ToArray());

            Transform head = Placed<GamepadLook>("Head", Vector3.zero).transform;
            // Gamepad rotation axes held at 1 and 2 for three frames.
            Input.QueueEvent("axis GamePad_Rotation_Horizontal 1");
            Input.QueueEvent("axis GamePad_Rotation_Vertical 2");
            Engine.RunFrames(3);
            // The horizontal axis turns the head about y, and the test expects 45 degrees.
            Assert.Equal(45f, head.localEulerAngles.y, 2);
            // The vertical axis turns it about x; 300 is how Unity reports -60 degrees in the 0 to
            // 360 range.
            Assert.Equal(300f, head.localEulerAngles.x, 2);
        }
    }

    /// <summary>
    /// Drives screen fades through the fade system and the fade command, and checks alpha over
    /// time, colour overrides and skipping.
    /// </summary>
    public class WorldToolsFadeTests : WorldToolsTest
    {
        /// <summary>
        /// Fetched from the system manager on every use.
        /// </summary>
        private FadeSystem fades => SystemManager.GetSystem<FadeSystem>();

        private SimpleFadeComponent screenFade()
        {
            // A fade component that registers with the fade system when enabled and unregisters
            // when disabled.
            return Placed<SimpleFadeComponent>("Fade camera", Vector3.zero, ("ActivateWhenEnabled", true), ("DeactivateWhenDisabled", true));
        }

        [Fact]
        public void FadeOutCoversTheScreenOverTheDurationInTheGivenColourAndFadeInClearsIt()
        {
            SimpleFadeComponent fade = screenFade();
            // Enabling the component is enough for the fade system to take it as the active one.
            Assert.Same(fade, fades.GetComponent());
            // With no fade run yet the colour is nearly black and fully opaque.
            Assert.Equal(new Color(0.01f, 0.01f, 0.01f, 1f), fades.ActiveFadeColor);

            // Fade in with the duration overridden to 0.5 s.
            fades.StartFadeOperation(InOutEnum.In, new FadeDurationConfig(true, 0.5f));
            Engine.RunFor(0.25f);
            Assert.True(fades.IsFading());
            // Halfway through, alpha is about 0.5, between opaque and clear.
            Assert.InRange(fades.ActiveFadeColor.a, 0.4f, 0.6f);
            // 0.25 + 0.3 = 0.55 s, past the end of the 0.5 s fade.
            Engine.RunFor(0.3f);
            Assert.False(fades.IsFading());
            Assert.Equal(0f, fades.ActiveFadeColor.a);

            // Fade out with no duration config, so its default duration applies, and with the
            // colour overridden to red.
            fades.StartFadeOperation(InOutEnum.Out, null, new FadeColorConfig { OverrideColor = true, Color = Color.red });
            Engine.RunFor(1f);
            Assert.True(fades.IsFading());
            Assert.Equal(Color.red, new Color(fades.ActiveFadeColor.r, fades.ActiveFadeColor.g, fades.ActiveFadeColor.b));
            // After one second the fade is about halfway, so the default duration comes out at
            // about two seconds.
            Assert.InRange(fades.ActiveFadeColor.a, 0.45f, 0.55f);
            Engine.RunFor(1.1f);
            // By 2.1 s the fade is done and the colour is fully opaque red.
            Assert.Equal(Color.red, fades.ActiveFadeColor);

            fade.gameObject.SetActive(false);
            // Disabling the component removes it from the fade system.
            Assert.Null(fades.GetComponent());
        }

        [Fact]
        public void FadeCameraCommandWaitsForTheFadeAndSkippingFinishesItAtOnce()
        {
            screenFade();
            // Fade command with a 0.5 s duration that keeps the action waiting until the fade
            // ends.
            string fadeIn = "{'$type':'ZalveTec.Fade.FadeCameraCommand','FadeType':'In','DurationConf':{'OverrideDuration':true,'Duration':0.5},'wait':true}";
            CBAction action = Run(fadeIn + "," + log("faded in"));
            Engine.RunFor(0.2f);
            Assert.True(action.IsActive());
            // The action ends once the fade does, within the limit passed to RunUntil.
            Assert.True(Engine.RunUntil(() => !action.IsActive(), 60));
            Assert.Contains("faded in", logs);
            Assert.Equal(0f, fades.ActiveFadeColor.a);

            // The same command turned into a 5 s fade out, wrapped in a skippable cutscene.
            CBAction cutscene = Run("{'$type':'ZalveTec.Actions.CBStartCutsceneStatement','isSkippable':true}," + fadeIn.Replace("'In'", "'Out'").Replace("0.5", "5") + ",{'$type':'ZalveTec.Actions.CBEndCutsceneStatement'}");
            Engine.RunFor(0.5f);
            // Half a second into the 5 s fade the actions are skipped.
            SystemManager.GetSystem<ActionSystem>().SkipActions();
            Engine.RunFrames(3);
            Assert.False(cutscene.IsActive());
            Assert.False(fades.IsFading());
            // Skipping jumps the fade to its end, so the screen is fully covered at once.
            Assert.Equal(1f, fades.ActiveFadeColor.a);
        }
    }

    /// <summary>
    /// Runs audio commands on one bound source and checks volume curves, how long waits take,
    /// shuffled sound groups and fading stops.
    /// </summary>
    public class WorldToolsAudioTests : WorldToolsTest
    {
        /// <summary>
        /// Builds an audio command for the source bound as "radio"; fields is spliced in after the
        /// source field.
        /// </summary>
        private static string audio(string type, string fields) => "{'$type':'ZalveTec.Audio." + type + "','audioSource':{'exposedName':'radio'}," + fields + "}";

        private static AudioSource radio(float clipLength, bool loop = false)
        {
            // Creates the source from serialized JSON with a clip of the given length, looping as
            // asked, and PlayOnAwake off so nothing plays until a command starts it.
            return SceneObject<AudioSource>("Radio", "{'m_Clip':{'m_Length':" + F(clipLength) + "},'m_Loop':" + (loop ? "true" : "false") + ",'m_PlayOnAwake':false}");
        }

        /// <summary>Starts the action and runs until it ends, giving the seconds it took.</summary>
        private static float timed(CBAction action)
        {
            // The clock is read after StartAction and before the first frame, so the result covers
            // every frame the action ran.
            SystemManager.GetSystem<ActionSystem>().StartAction(action);
            float start = Time.time;
            Engine.RunFrame();
            // The result is the engine time that passed until the action ended, bounded by the
            // limit given to RunUntil.
            Assert.True(Engine.RunUntil(() => !action.IsActive(), 600));
            return Time.time - start;
        }

        [Fact]
        public void VolumeCommandsEaseTheSourceOverTheirDurationsWhileTheActionWaits()
        {
            // The clip is long enough that it does not end during these one-second steps.
            AudioSource source = radio(3f);
            (string command, float half, float end)[] steps =
            {
                (audio("AudioSourceLerpVolumeCommand", "'startVolume':0.2,'endVolume':0.8,'duration':1,'wait':true"), 0.5f, 0.8f),
                (audio("FadeAudioSourceCommand", "'fadeType':'Out','fadeDuration':1"), 0.5f, 0f),
                (audio("FadeAudioSourceCommand", "'fadeType':'In','fadeDuration':1"), 0.5f, 1f),
                (audio("SetAudioSourceVolumeCommand", "'volume':0.4,'lerpDuration':1,'wait':true"), 0.7f, 0.4f),
            };
            // Each step starts where the last left the volume and expects a value near half way at
            // 0.5 s and the exact target by 1.1 s; for example the last step goes from 1 to 0.4
            // and passes 0.7 at the halfway point.
            foreach (var step in steps)
            {
                CBAction action = Action("[" + step.command + "," + log("done") + "]", ("radio", source));
                SystemManager.GetSystem<ActionSystem>().StartAction(action);
                // One frame lets the command start before the half-second timing begins.
                Engine.RunFrame();
                Engine.RunFor(0.5f);
                Assert.InRange(source.volume, step.half - 0.05f, step.half + 0.05f);
                Engine.RunFor(0.6f);
                Assert.Equal(step.end, source.volume, 3);
            }
            // Each of the four actions reaches its log statement once.
            Assert.Equal(4, logs.Count(l => l == "done"));
        }

        [Fact]
        public void PlayWaitsForTheClipAndAnSfxGroupPlaysItsClipsInShuffledTurns()
        {
            AudioSource source = radio(0.8f);
            // Playing with wait keeps the action open for the 0.8 s clip, so the measured time
            // lies between 0.75 and 0.9 s.
            Assert.InRange(timed(Action("[" + audio("PlayAudioSourceCommand", "'wait':true") + "]", ("radio", source))), 0.75f, 0.9f);
            Assert.False(source.isPlaying);

            // A shuffle group of clips lasting 0.3 s and 0.6 s, played with wait on the same
            // source.
            CBAction sfx = Action("[{'$type':'ZalveTec.Audio.PlaySFXGroupCommand','audioSource':{'exposedName':'radio'},'wait':true,'sfxGroup':{'Mode':'Shuffle','Clips':[{'m_Length':0.3},{'m_Length':0.6}]}}]", ("radio", source));
            // The same action runs four times and each run's length is rounded to a tenth, which
            // shows which clip played.
            float[] waits = Enumerable.Range(0, 4).Select(i => (float)System.Math.Round(timed(sfx), 1)).ToArray();
            // Each pair of runs must contain both clips once, so shuffle uses every clip before
            // repeating one.
            Assert.Equal(new[] { 0.3f, 0.6f }, waits.Take(2).OrderBy(w => w).ToArray());
            Assert.Equal(new[] { 0.3f, 0.6f }, waits.Skip(2).OrderBy(w => w).ToArray());
        }

        [Fact]
        public void StopFadesTheSourceOutBeforeStoppingAndSkippingItLeavesTheFadeForTheNextRun()
        {
            // A looping two-second clip, so only the stop command can end playback.
            AudioSource source = radio(2f, true);
            // Inside a skippable cutscene: stop with a one-second volume ramp, then a 1.5 s wait
            // so the cutscene outlasts the ramp.
            CBAction stop = Action("[{'$type':'ZalveTec.Actions.CBStartCutsceneStatement','isSkippable':true}," + audio("StopAudioSourceCommand", "'lerpDuration':1") +
                ",{'$type':'ZalveTec.Actions.CBWaitCommand','waitParameter':{'$type':'ZalveTec.Actions.CBConstantFloatParameter','constValue':1.5}},{'$type':'ZalveTec.Actions.CBEndCutsceneStatement'}]", ("radio", source));
            ActionSystem actions = SystemManager.GetSystem<ActionSystem>();
            source.Play();
            actions.StartAction(stop);
            Engine.RunFor(0.2f);
            // Skipping 0.2 s in ends the cutscene and stops the source at once.
            actions.SkipActions();
            Engine.RunFrames(3);
            Assert.False(source.isPlaying);
            Assert.False(stop.IsActive());

            // Volume is set back to full before the unskipped run.
            source.volume = 1f;
            source.Play();
            actions.StartAction(stop);
            Engine.RunFrame();
            Engine.RunFor(0.5f);
            Assert.True(source.isPlaying);
            // Without a skip, halfway through the one-second ramp the source still plays at about
            // half volume.
            Assert.InRange(source.volume, 0.45f, 0.55f);
            Engine.RunFor(0.6f);
            Assert.False(source.isPlaying);
            // After the ramp the source has stopped with its volume at zero.
            Assert.Equal(0f, source.volume);
        }
    }

    /// <summary>
    /// Checks graphics helpers: shaking, eased scale and line width, video waits, sprite alpha
    /// pulses, followers, movers, raycast anchors and the triangle renderer.
    /// </summary>
    public class WorldToolsEffectTests : WorldToolsTest
    {
        [Fact]
        public void ShakeCommandsJitterTheObjectAndPutItBack()
        {
            ShakeTransformComponent sign = Placed<ShakeTransformComponent>("Sign", new Vector3(3, 4, 5));
            // Starts shaking with magnitude 0.4 and frequency 10; the action has no wait, so it
            // ends while the shaking goes on.
            Run("{'$type':'ZalveTec.GFX.StartShakingCommand','ShakeTransformComponent':{'exposedName':'sign'},'magnitude':0.4,'frequency':10}", ("sign", sign));
            HashSet<Vector3> positions = new HashSet<Vector3>();
            for (int i = 0; i < 10; i++)
            {
                Engine.RunFrame();
                positions.Add(sign.transform.position);
                // Each frame the object stays within 0.2 of its rest point in x and y.
                Assert.InRange(sign.transform.position.x, 2.8f, 3.2f);
                Assert.InRange(sign.transform.position.y, 3.8f, 4.2f);
                // z never changes while shaking.
                Assert.Equal(5f, sign.transform.position.z);
            }
            // More than five distinct positions in ten frames shows it is really moving.
            Assert.True(positions.Count > 5);

            Run("{'$type':'ZalveTec.GFX.StopShakingCommand','ShakeTransformComponent':{'exposedName':'sign'}}", ("sign", sign));
            // Stopping puts the object back exactly at its starting point.
            Assert.Equal(new Vector3(3, 4, 5), sign.transform.position);
        }

        [Fact]
        public void ScaleAndLineWidthEaseToTheirTargetsOverTheDurationWithOrWithoutWaiting()
        {
            Transform balloon = new GameObject("Balloon").transform;
            LineRenderer rope = new GameObject("Rope").AddComponent<LineRenderer>();
            // Line width starts at 1 and scale at 1, so each target of 3 puts the halfway value at
            // 2.
            rope.widthMultiplier = 1f;
            CBAction action = Action("[{'$type':'ZalveTec.GFX.SetLineRendererWidthCommand','targetWidth':3,'duration':1}," +
                "{'$type':'ZalveTec.GFX.LerpScaleCommand','targetScale':{'x':3,'y':3,'z':3},'duration':1,'wait':true}," + log("grown") + "]");
            // The commands' scene references are not in the JSON, so they are set on the
            // statements before the action starts.
            Set(Command<SetLineRendererWidthCommand>(action), "lineRenderer", rope);
            Command<LerpScaleCommand>(action).transformRef = balloon;

            SystemManager.GetSystem<ActionSystem>().StartAction(action);
            Engine.RunFrame();
            // The width command does not wait but runs beside the waiting scale command; both are
            // near 2 at the halfway point.
            Engine.RunFor(0.5f);
            Assert.InRange(balloon.localScale.x, 1.9f, 2.1f);
            Assert.InRange(rope.widthMultiplier, 1.9f, 2.1f);
            // The scale command is still waiting, so the log statement has not run.
            Assert.DoesNotContain("grown", logs);

            Engine.RunFor(0.6f);
            Assert.Equal(3f, balloon.localScale.y, 1);
            Assert.Equal(3f, rope.widthMultiplier, 1);
            // After 1.1 s both reach 3 and the waited command lets the log run.
            Assert.Contains("grown", logs);
            Assert.False(action.IsActive());
        }

        [Fact]
        public void StartPlaybackWaitsForTheVideoToEnd()
        {
            // A video player with a one-second clip.
            UnityEngine.Video.VideoPlayer tv = SceneObject<UnityEngine.Video.VideoPlayer>("TV", "{'m_Clip':{'m_Length':1.0}}");
            CBAction action = Action("[{'$type':'ZalveTec.GFX.StartPlaybackCommand','wait':true}," + log("video over") + "]");
            Set(Command<StartPlaybackCommand>(action), "targetPlayer", tv);
            SystemManager.GetSystem<ActionSystem>().StartAction(action);
            Engine.RunFor(0.5f);
            // Halfway through the playback the command is still waiting.
            Assert.True(tv.isPlaying);
            Assert.DoesNotContain("video over", logs);
            Engine.RunFor(0.6f);
            // Once the clip has ended the action moves on to its log.
            Assert.Contains("video over", logs);
        }

        [Fact]
        public void SpriteAlphaPulsesBetweenItsLimitsAndRestsBetweenCycles()
        {
            SpriteRenderer glow = new GameObject("Glow").AddComponent<SpriteRenderer>();
            glow.color = new Color(1f, 0.5f, 0f, 1f);
            // Alpha moves between 0.2 and 1 over a one-second cycle with a half-second rest; only
            // alpha is driven.
            Placed<ZalveTec.GFX.SpriteAlphaController>("Pulse", Vector3.zero, ("spriteRenderer", glow), ("alphaMaxValue", 1f), ("alphaMinValue", 0.2f), ("cycleDuration", 1f), ("pauseTime", 0.5f));
            List<float> alphas = new List<float>();
            for (int i = 0; i < 90; i++)
            {
                Engine.RunFrame();
                alphas.Add(glow.color.a);
            }

            // Frame 30 sits near the bottom of the range.
            Assert.InRange(alphas[29], 0.2f, 0.25f);
            // Within the next 30 frames alpha rises to the top.
            Assert.InRange(alphas.Skip(30).Take(30).Max(), 0.95f, 1f);
            // Frames 62 and 85 read the same alpha, during the rest between cycles.
            Assert.Equal(alphas[62], alphas[85]);
            Assert.Equal(0.2f, alphas.Min(), 2);
            // Red, green and blue stay as set; only alpha changes.
            Assert.Equal(new Color(1f, 0.5f, 0f), new Color(glow.color.r, glow.color.g, glow.color.b));
        }

        [Fact]
        public void FollowersCopyFaceInvertAndParentToTheirTargets()
        {
            Transform boat = new GameObject("Boat").transform;
            // The shadow follows the boat's position only.
            Placed<CopyPosition>("Shadow", Vector3.zero, ("Source", boat.gameObject));
            // Looked up by name to reach the object Placed created.
            Transform shadow = GameObject.Find("Shadow").transform;
            CopyPositionAndRotation flag = Placed<CopyPositionAndRotation>("Flag", Vector3.zero, ("targetTransform", boat));
            FaceDirection arrow = Placed<FaceDirection>("Arrow", Vector3.zero, ("Direction", Vector3.right));
            // The vane faces the boat along a direction projected onto the plane whose normal is
            // up.
            FaceDirectionByTransform vane = Placed<FaceDirectionByTransform>("Vane", Vector3.zero, ("FaceTransform", boat), ("ProjectOnNormal", true), ("PlaneNormal", Vector3.up));
            GameObject mast = new GameObject("Mast");
            mast.transform.SetParent(boat, false);
            // The level holds the inverse of the mast's local rotation, so combining the two gives
            // identity.
            InvertRotation level = Placed<InvertRotation>("Level", Vector3.zero, ("RotationTransform", mast.transform));
            // The rider starts at (1,0,0) and is parented to the boat with its world position
            // kept.
            ParentTo rider = Placed<ParentTo>("Rider", new Vector3(1, 0, 0), ("Target", boat.gameObject));
            LineRenderer line = new GameObject("Line").AddComponent<LineRenderer>();
            line.positionCount = 2;
            line.useWorldSpace = true;
            // Point index 1 of the line follows the boat.
            Set(line.gameObject.AddComponent<LineRendererPosition>(), "index", 1);
            Set(line.GetComponent<LineRendererPosition>(), "targetTransform", boat);

            boat.position = new Vector3(2, 3, 4);
            boat.rotation = Quaternion.Euler(30, 90, 0);
            mast.transform.localRotation = Quaternion.Euler(0, 0, 40);
            // One frame lets every follower update to the moved and turned boat.
            Engine.RunFrame();

            Assert.Equal(boat.position, shadow.position);
            Assert.Equal(boat.position, flag.transform.position);
            Assert.True(Quaternion.Angle(boat.rotation, flag.transform.rotation) < 0.01f);
            Assert.True((arrow.transform.forward - Vector3.right).magnitude < 1e-4f);
            Assert.True((vane.transform.forward - Vector3.right).magnitude < 1e-4f);
            Assert.True(Quaternion.Angle(Quaternion.identity, level.transform.localRotation * mast.transform.localRotation) < 0.01f);
            Assert.Same(boat, rider.transform.parent);
            // The rider keeps its world position after parenting, even though the boat has moved
            // since.
            Assert.True((rider.transform.position - Vector3.right).magnitude < 1e-4f);
            Assert.Equal(boat.position, line.GetPosition(1));
        }

        [Fact]
        public void MoversRunWithTheClockAndLerpStopsShortOfItsTarget()
        {
            // Direction (2,0,0) at speed 1.5 moves 3 units a second, but only once
            // ContinueMovement is called.
            MoveGameObject drift = Placed<MoveGameObject>("Cloud", new Vector3(1, 1, 1), ("Direction", new Vector3(2, 0, 0)), ("Speed", 1.5f));
            RotateGameObject fan = Placed<RotateGameObject>("Fan", Vector3.zero, ("Axis", RotateGameObject.AxisName.Y), ("Speed", 90f));
            LerpComponent bird = Placed<LerpComponent>("Bird", new Vector3(0, 0, 0));
            Transform nest = new GameObject("Nest").transform;
            nest.position = new Vector3(10, 0, 0);
            Engine.RunFrame();
            // A frame passes without movement, so the mover does not start on its own.
            Assert.Equal(new Vector3(1, 1, 1), drift.transform.position);
            drift.ContinueMovement();
            // The bird eases toward the nest at x = 10.
            bird.Lerp(nest, 1f, 2f, Easing.Type.Linear);
            // Rotation is measured from here, since the fan has already turned during the earlier
            // frame.
            float turned = fan.transform.eulerAngles.y;

            Engine.RunFor(1f);
            // After one second x goes from 1 to 1 + 2 * 1.5 = 4.
            Assert.Equal(4f, drift.transform.position.x, 1);
            // At 90 degrees a second the fan turns 90 degrees.
            Assert.Equal(90f, fan.transform.eulerAngles.y - turned, 1);
            Assert.True(bird.isLerping());
            Engine.RunFor(0.1f);
            Assert.False(bird.isLerping());
            // The lerp has ended by 1.1 s with the bird near x = 8, short of the nest at 10.
            Assert.InRange(bird.transform.position.x, 8f, 8.2f);

            drift.StopMovement();
            Vector3 stopped = drift.transform.position;
            Engine.RunFor(0.5f);
            // Stopped, the mover stays put.
            Assert.Equal(stopped, drift.transform.position);
            drift.ResetPosition();
            // ResetPosition returns it to its start point.
            Assert.Equal(new Vector3(1, 1, 1), drift.transform.position);
        }

        [Fact]
        public void RaycastAnchorsFindTheNearestColliderAlongTheirDirectionsAndTheTriangleRendererBuildsItsMesh()
        {
            // A unit box centred at z = 5 has its near face at z = 4.5.
            BoxCollider wall = SceneObject<BoxCollider>("Wall", "{'m_Size':{'x':1,'y':1,'z':1}}");
            wall.transform.position = new Vector3(0, 0, 5);
            RaycastAnchor eye = Placed<RaycastAnchor>("Eye", Vector3.zero, ("Directions", new[] { RaycastAnchor.Direction.Forward }), ("MaxLength", 10f), ("Layer", (LayerMask)1));
            RaycastHit hit;
            Assert.True(eye.GetNearestHit(out hit));
            Assert.Same(wall, hit.collider);
            // The forward ray from the origin hits the near face 4.5 units out.
            Assert.Equal(4.5f, hit.distance, 3);
            eye.Directions = new[] { RaycastAnchor.Direction.Forward, RaycastAnchor.Direction.Backward };
            // With backward added to the directions the test expects no nearest hit.
            Assert.False(eye.GetNearestHit());
            eye.MaxLength = 4f;
            eye.Directions = new[] { RaycastAnchor.Direction.Forward };
            // A 4-unit ray stops short of the face at 4.5.
            Assert.False(eye.GetNearestHit());

            BoxCollider2D crate = SceneObject<BoxCollider2D>("Crate", "{'m_Size':{'x':1,'y':1}}");
            // A unit box at y = -3 has its top at y = -2.5.
            crate.transform.position = new Vector3(0, -3, 0);
            RaycastAnchor2D feet = Placed<RaycastAnchor2D>("Feet", Vector3.zero, ("RayDirections", new[] { RaycastAnchor2D.Direction.Down }), ("Infinite", true));
            Assert.Same(crate, feet.GetNearestHit<BoxCollider2D>(~0));
            feet.Infinite = false;
            feet.Length = 2f;
            // A 2-unit ray downward ends at y = -2 and misses it.
            Assert.Null(feet.GetNearestHit<BoxCollider2D>(~0));

            MeshFilter sail = SceneObject<Triangle2Renderer>("Sail", "{'triangle':{'A':{'x':0,'y':0},'B':{'x':2,'y':0},'C':{'x':0,'y':3}}}").GetComponent<MeshFilter>();
            // The built mesh uses the triangle's corners as given.
            Assert.Equal(new[] { new Vector3(0, 0), new Vector3(2, 0), new Vector3(0, 3) }, sail.sharedMesh.vertices);
            // One triangle makes three indices.
            Assert.Equal(3, sail.sharedMesh.triangles.Length);
        }
    }

    /// <summary>
    /// Combines child meshes by material, either into new objects with the sources hidden or left
    /// for static batching, and builds batched copies from listed meshes.
    /// </summary>
    public class WorldToolsMeshTests : WorldToolsTest
    {
        /// <summary>
        /// A unit quad with four vertices and two triangles, six indices.
        /// </summary>
        private static Mesh quad()
        {
            Mesh mesh = new Mesh();
            mesh.vertices = new[] { new Vector3(0, 0), new Vector3(1, 0), new Vector3(1, 1), new Vector3(0, 1) };
            mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            return mesh;
        }

        /// <summary>
        /// A child quad at a world position with a shared material; SetParent with false then
        /// setting position gives the stated world point.
        /// </summary>
        private static MeshRenderer piece(string name, Transform parent, Vector3 position, Material material)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.position = position;
            go.AddComponent<MeshFilter>().sharedMesh = quad();
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = material;
            return renderer;
        }

        [Fact]
        public void DynamicCombineMergesTheChildMeshesOfEachMaterialInWorldSpaceAndHidesThemWhileStaticLeavesThemDrawing()
        {
            Material brick = new Material(Shader.Find("Standard")) { name = "Brick" }, glass = new Material(Shader.Find("Standard")) { name = "Glass" };
            Transform merged = new GameObject("Merged").transform;
            GameObject house = new GameObject("House");
            house.SetActive(false);
            MeshRenderer[] sources = { piece("Wall A", house.transform, new Vector3(0, 0), brick), piece("Wall B", house.transform, new Vector3(5, 0), brick), piece("Window", house.transform, new Vector3(2, 2), glass) };
            CombineChildMeshes combiner = house.AddComponent<CombineChildMeshes>();
            // Combines on Awake, when the house is activated below, with the merged objects placed
            // under "Merged".
            combiner.combineOnAwake = true;
            Set(combiner, "rendererParent", merged);
            // The combine type field is set through reflection by parsing the name "Dynamic" into
            // the field's own enum type.
            Set(combiner, "combineType", Enum.Parse(Get(combiner, "combineType").GetType(), "Dynamic"));
            house.SetActive(true);
            Engine.RunFrame();

            // Dynamic combining turns off every source renderer.
            Assert.All(sources, r => Assert.False(r.enabled));
            Mesh bricks = merged.Find("mesh Brick").GetComponent<MeshFilter>().sharedMesh;
            Assert.Same(brick, merged.Find("mesh Brick").GetComponent<MeshRenderer>().sharedMaterial);
            // Two brick quads merge into 8 vertices and 12 indices.
            Assert.Equal(8, bricks.vertices.Length);
            Assert.Equal(12, bricks.triangles.Length);
            // (6,1) is the top-right corner of the quad at (5,0), which shows vertices are stored
            // in world space.
            Assert.Contains(new Vector3(6, 1), bricks.vertices);
            Assert.Equal(new[] { new Vector3(2, 2), new Vector3(3, 2), new Vector3(3, 3), new Vector3(2, 3) }, merged.Find("mesh Glass").GetComponent<MeshFilter>().sharedMesh.vertices);
            // One merged object per material: brick and glass.
            Assert.Equal(2, merged.childCount);

            GameObject shed = new GameObject("Shed");
            shed.SetActive(false);
            MeshRenderer wall = piece("Wall", shed.transform, Vector3.zero, brick);
            // A StaticBatch pointing at the wall's own renderer, with no combine type set.
            wall.gameObject.AddComponent<StaticBatch>().Renderer = wall;
            CombineChildMeshes batcher = shed.AddComponent<CombineChildMeshes>();
            batcher.combineOnAwake = true;
            Set(batcher, "rendererParent", shed.transform);
            shed.SetActive(true);
            Engine.RunFrame();
            Assert.True(wall.enabled);
            // The wall stays drawn and no merged child is added, so the shed still holds only the
            // wall.
            Assert.Equal(1, shed.transform.childCount);
        }

        [Fact]
        public void CopyCombineBuildsOneBatchedChildPerMaterialAndLightmapFromTheListedMeshes()
        {
            Material brick = new Material(Shader.Find("Standard")) { name = "Brick" }, glass = new Material(Shader.Find("Standard")) { name = "Glass" };
            Transform set = new GameObject("Set").transform;
            // Four pieces, of which only the first three get listed below, so the unlisted glass
            // quad must stay out of the result.
            MeshRenderer[] sources = { piece("Wall A", set, new Vector3(0, 0), brick), piece("Wall B", set, new Vector3(5, 0), brick), piece("Window", set, new Vector3(2, 2), glass), piece("Unlisted", set, new Vector3(9, 9), glass) };
            // The first brick has a lightmap index of its own, which splits the bricks into two
            // groups.
            sources[0].lightmapIndex = 3;
            // Three empty entries are created from JSON and then filled by reflection with each
            // piece's filter and renderer.
            CopyCombineMesh combiner = SceneObject<CopyCombineMesh>("Combined", "{'meshData':{'list':[{},{},{}]}}");
            System.Collections.IList entries = (System.Collections.IList)Get(Get(combiner, "meshData"), "list");
            for (int i = 0; i < entries.Count; i++)
            {
                Set(entries[i], "filter", sources[i].GetComponent<MeshFilter>());
                Set(entries[i], "renderer", sources[i]);
            }
            Engine.RunFrame();

            Transform bricks = combiner.transform.Find("combine_mesh_Brick"), windows = combiner.transform.Find("combine_mesh_Glass");
            // Three children: bricks with lightmap 3, bricks without it, and glass.
            Assert.Equal(3, combiner.transform.childCount);
            // The "combine_mesh_Brick" child found first holds only one quad, the wall with
            // lightmap 3.
            Assert.Equal(4, bricks.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
            Assert.Equal(3, bricks.GetComponent<MeshRenderer>().lightmapIndex);
            // Each child gets a StaticBatch pointing at its own renderer.
            Assert.Same(bricks.GetComponent<MeshRenderer>(), bricks.GetComponent<StaticBatch>().Renderer);
            // The unlisted glass quad was left out, so the glass child has four vertices.
            Assert.Equal(4, windows.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
            Assert.Same(glass, windows.GetComponent<MeshRenderer>().sharedMaterial);
        }
    }

    public class WorldToolsGameLogicTests : WorldToolsTest
    {
        [Fact]
        public void CooldownTimerAndIntervalCounterFollowTheirClocksAndTheDieRollsEverySide()
        {
            Cooldown cooldown = new GameObject("Cooldown").AddComponent<Cooldown>();
            // A two-second cooldown.
            cooldown.Activate(2f);
            Engine.RunFor(0.5f);
            Assert.True(cooldown.IsStarted());
            // Half a second in, the interpolator is 1 - 0.5 / 2 = 0.75.
            Assert.InRange(cooldown.GetInterpolator(), 0.74f, 0.76f);
            Engine.RunFor(1.6f);
            Assert.False(cooldown.IsStarted());
            cooldown.Deactivate();
            // Once deactivated the interpolator reads 1.
            Assert.Equal(1f, cooldown.GetInterpolator());

            float now = 10f;
            int elapsed = 0;
            // The timer reads time from the given function, so the test sets the clock by hand
            // instead of running frames.
            ZalveTec.GameLogic.Timer timer = new ZalveTec.GameLogic.Timer(2f, () => now);
            timer.OnElapsed += () => elapsed++;
            timer.Start();
            now = 12f;
            // At 12, exactly two seconds after the start at 10, the timer is still running, so it
            // needs more than the duration to elapse.
            timer.Update();
            Assert.True(timer.IsRunning);
            now = 12.1f;
            timer.Update();
            // A second update after elapsing does not fire again.
            timer.Update();
            Assert.Equal(1, elapsed);
            Assert.False(timer.IsRunning);

            // Counts three increments within one second.
            IntervalCounter clicks = new IntervalCounter(3, 1f);
            List<bool> results = new List<bool>();
            // Gaps give call times 0, 0.4, 0.9, 1.1 and 2.6: the third call comes 0.9 s after the
            // first, so it is true; the fourth is 0.7 s after the second, true; the last finds no
            // three calls within a second, false.
            foreach (float gap in new[] { 0f, 0.4f, 0.5f, 0.2f, 1.5f })
            {
                Engine.RunFor(gap);
                results.Add(clicks.Increment());
            }
            Assert.Equal(new[] { false, false, true, true, false }, results.ToArray());

            // 600 rolls of a six-sided die must cover every side from 1 to 6.
            int[] rolls = Enumerable.Range(0, 600).Select(i => Die.Roll(6)).ToArray();
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, rolls.Distinct().OrderBy(r => r).ToArray());
        }

        [Fact]
        public void OnMonoMessageRoutesEachMessageTheEngineRaisesToItsOwnValue()
        {
            // Every message the test raises, each with a listener that logs "got" and the message
            // name.
            MonoMessagesEnum[] raised = { MonoMessagesEnum.Awake, MonoMessagesEnum.OnEnable, MonoMessagesEnum.Start, MonoMessagesEnum.FixedUpdate, MonoMessagesEnum.Update,
                MonoMessagesEnum.LateUpdate, MonoMessagesEnum.OnGUI, MonoMessagesEnum.OnTransformParentChanged, MonoMessagesEnum.OnDisable, MonoMessagesEnum.OnDestroy, MonoMessagesEnum.OnApplicationQuit };
            GameObject holder = new GameObject("Holder");
            Dictionary<MonoMessagesEnum, CBExecuteOnMonoMessage> listeners = new Dictionary<MonoMessagesEnum, CBExecuteOnMonoMessage>();
            foreach (MonoMessagesEnum message in raised)
            {
                // The listener for each message runs a log action when that message arrives.
                listeners[message] = Placed<CBExecuteOnMonoMessage>("On " + message, Vector3.zero, ("message", message), ("action", Action("[" + log("got " + message) + "]")));
                // Parenting the listeners raises OnTransformParentChanged once on the listener for
                // it.
                listeners[message].transform.SetParent(holder.transform);
            }
            Engine.RunFrames(3);
            Assert.Single(logs, "got OnTransformParentChanged");

            // Moving the holder raises the parent-changed message on its children a second time.
            holder.transform.SetParent(new GameObject("Room").transform);
            // Disabling the OnDisable listener raises that message on it.
            listeners[MonoMessagesEnum.OnDisable].enabled = false;
            // Destroying the OnDestroy listener's object raises its message.
            UnityEngine.Object.Destroy(listeners[MonoMessagesEnum.OnDestroy].gameObject);
            Engine.RunFrames(3);
            // Quitting raises OnApplicationQuit; the two frames after let the log run.
            Engine.Quit();
            Engine.RunFrame();
            Engine.RunFrame();

            Assert.Equal(2, logs.Count(l => l == "got OnTransformParentChanged"));
            // Each raised message shows up in the log at least once.
            Assert.Equal(raised.Select(m => "got " + m).OrderBy(m => m), logs.Where(l => l.StartsWith("got ")).Distinct().OrderBy(m => m));
        }
    }

    public class WorldToolsMaterialTests : WorldToolsTest
    {
        /// <summary>
        /// Each entry maps a parameter id to a shader property name and value type; the same set is
        /// read into both controllers.
        /// </summary>
        private const string Parameters = "'parameters':{'list':[{'id':'TINT','type':'Color','name':'_Color'},{'id':'GLOW','type':'Float','name':'_Glow'},{'id':'SCROLL','type':'Vector','name':'_Scroll'}]}";

        private static Material neon()
        {
            // Material starting values the controllers read and later restore.
            Material material = new Material(Shader.Find("Sprites/Neon"));
            material.SetColor("_Color", Color.white);
            material.SetFloat("_Glow", 0.5f);
            material.SetVector("_Scroll", new Vector4(1, 2, 3, 4));
            return material;
        }

        [Fact]
        public void MaterialControllerSetsParametersByIdAndTypeAndRestoresTheMaterialWhenDestroyed()
        {
            Material material = neon();
            GameObject go = new GameObject("Sign");
            go.SetActive(false);
            MaterialController sign = go.AddComponent<MaterialController>();
            // JsonUtility needs double quotes, so the single quotes are swapped before the
            // parameters are read into the component.
            JsonUtility.FromJsonOverwrite(("{" + Parameters + "}").Replace('\'', '"'), sign);
            Set(sign, "material", material);
            go.SetActive(true);
            // A frame after activation lets the controller pick up the material's values.
            Engine.RunFrame();

            float glow = 0f;
            Color tint = Color.clear;
            Vector4 scroll = Vector4.zero;
            Assert.True(sign.GetFloat("GLOW", ref glow) && sign.GetColor("TINT", ref tint) && sign.GetVector("SCROLL", ref scroll));
            Assert.Equal(0.5f, glow);
            Assert.Equal(Color.white, tint);
            Assert.Equal(new Vector4(1, 2, 3, 4), scroll);
            // TINT is a Color parameter, so setting it as a float fails.
            Assert.False(sign.SetFloat("TINT", 2f));
            // An id not in the list fails.
            Assert.False(sign.GetFloat("MISSING", ref glow));
            Assert.True(sign.SetColor("TINT", Color.red) && sign.SetFloat("GLOW", 2f) && sign.SetVector("SCROLL", Vector4.one));
            Assert.Equal(Color.red, material.GetColor("_Color"));
            Assert.Equal(2f, material.GetFloat("_Glow"));

            UnityEngine.Object.Destroy(go);
            Engine.RunFrame();
            // Destroying the controller puts back the values the material had at the start.
            Assert.Equal(Color.white, material.GetColor("_Color"));
            Assert.Equal(0.5f, material.GetFloat("_Glow"));
            Assert.Equal(new Vector4(1, 2, 3, 4), material.GetVector("_Scroll"));
        }

        [Fact]
        public void EaseCommandsMoveBlockParametersOfEveryRendererToTheirTargetsOverFrames()
        {
            Material material = neon();
            MeshRenderer[] renderers = { new GameObject("Left").AddComponent<MeshRenderer>(), new GameObject("Right").AddComponent<MeshRenderer>() };
            foreach (MeshRenderer r in renderers)
            {
                r.sharedMaterial = material;
            }
            GameObject go = new GameObject("Glow");
            go.SetActive(false);
            // Like the material controller, but writing through property blocks on each listed
            // renderer.
            MaterialPropertyBlockController glow = go.AddComponent<MaterialPropertyBlockController>();
            JsonUtility.FromJsonOverwrite(("{" + Parameters + "}").Replace('\'', '"'), glow);
            ((System.Collections.IList)Get(Get(glow, "rendererList"), "list")).Add(renderers[0]);
            ((System.Collections.IList)Get(Get(glow, "rendererList"), "list")).Add(renderers[1]);
            go.SetActive(true);
            // The controller seeds its values from the shared material.
            Engine.RunFrame();
            float seeded = 0f;
            Assert.True(glow.GetFloat("GLOW", ref seeded));
            Assert.Equal(0.5f, seeded);

            // Two easing commands, each waiting: the glow goes to 1.5 over one second, then the
            // tint goes to blue over half a second, then the log runs.
            CBAction ease = Run("{'$type':'ZalveTec.Utils.EaseMaterialFloatValueCommand','materialController':{'exposedName':'glow'},'parameterID':'GLOW','targetValue':1.5,'duration':1,'wait':true}," +
                "{'$type':'ZalveTec.Utils.EaseMaterialColorCommand','materialController':{'exposedName':'glow'},'parameterID':'TINT','targetColor':{'r':0,'g':0,'b':1,'a':1},'duration':0.5,'wait':true}," + log("eased"), ("glow", glow));
            Engine.RunFor(0.5f);
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            renderers[1].GetPropertyBlock(block);
            // Halfway through the float ease, glow is 0.5 + (1.5 - 0.5) * 0.5 = 1.0.
            Assert.InRange(block.GetFloat("_Glow"), 0.95f, 1.05f);
            Assert.True(ease.IsActive());

            Assert.True(Engine.RunUntil(() => !ease.IsActive(), 120));
            foreach (MeshRenderer r in renderers)
            {
                r.GetPropertyBlock(block);
                Assert.Equal(1.5f, block.GetFloat("_Glow"));
                // The colour is read back from the block as a vector of its channels.
                Assert.Equal(new Vector4(0, 0, 1, 1), block.GetVector("_Color"));
            }
            Assert.Contains("eased", logs);
            // Property blocks leave the shared material unchanged.
            Assert.Equal(0.5f, material.GetFloat("_Glow"));
        }
    }

    /// <summary>
    /// Checks the polygon and segment helpers directly, with no engine boot.
    /// </summary>
    public class WorldToolsGeometryTests
    {
        [Fact]
        public void PolygonWithAHoleTriangulatesAroundItItsCornersSeeEachOtherAlongItsSidesAndSegmentsCrossOnlyInside()
        {
            // A 10 by 10 square with a 2 by 2 hole from (4,4) to (6,6).
            PolygonWithHoles2 room = new PolygonWithHoles2(
                new[] { new Vector3(0, 0), new Vector3(0, 10), new Vector3(10, 10), new Vector3(10, 0) },
                new[] { new[] { new Vector3(4, 4), new Vector3(6, 4), new Vector3(6, 6), new Vector3(4, 6) } });

            float area = 0f;
            // Sums each triangle's area as half the absolute cross product of two of its edges.
            for (int i = 0; i < room.triangles.Length; i += 3)
            {
                Vector2 a = room.points[room.triangles[i]], b = room.points[room.triangles[i + 1]], c = room.points[room.triangles[i + 2]];
                area += Mathf.Abs(Vector2Utilities.CrossProduct(b - a, c - a)) / 2f;
            }
            // The triangles cover the square less the hole: 100 - 4 = 96.
            Assert.Equal(96f, area, 3);
            Assert.True(PolygonTools.OverlapPoint(room, new Vector2(1, 1)));
            Assert.False(PolygonTools.OverlapPoint(room, new Vector2(5, 5)));
            // The line from (2,5) to (8,5) passes through the hole, so the points do not see each
            // other.
            Assert.False(PolygonTools.InLineOfSight(room, new Vector2(2, 5), new Vector2(8, 5)));

            VisibilityGraph graph = PolygonTools.ComputeVisibilityGraph(room);
            // Only the points at indices 4 to 7, the hole's corners, are graph vertices.
            Assert.Equal(new[] { 4, 5, 6, 7 }, graph.Vertices.OrderBy(v => v).ToArray());
            int[] corners = graph.Vertices.ToArray();
            int sides = 0, diagonals = 0;
            foreach (int v in corners)
            {
                foreach (int w in corners.Where(w => w != v && graph.Adjacent(v, w)))
                {
                    // A hole side is 2 long and a diagonal about 2.83, so the 2.5 cut tells them
                    // apart.
                    if (Vector2.Distance(room.points[v], room.points[w]) > 2.5f) diagonals++; else sides++;
                    // Edge weights equal the straight distance between the corners.
                    Assert.Equal(Vector2.Distance(room.points[v], room.points[w]), graph[v, w], 4);
                }
            }
            // Four hole sides, each counted once from both ends, make 8.
            Assert.Equal(8, sides);
            // The diagonals cross the hole, so they are not edges.
            Assert.Equal(0, diagonals);

            Vector2 at;
            // The two diagonals of the square from (0,0) to (4,4) meet at (2,2).
            Assert.True(LineSegment2.SegmentsIntersect(new Vector2(0, 0), new Vector2(4, 4), new Vector2(0, 4), new Vector2(4, 0), out at));
            Assert.Equal(new Vector2(2, 2), at);
            // Segments that only touch at an endpoint do not count as intersecting.
            Assert.False(LineSegment2.SegmentsIntersect(new Vector2(0, 0), new Vector2(2, 2), new Vector2(2, 2), new Vector2(4, 0)));
            Assert.False(LineSegment2.SegmentsIntersect(new Vector2(0, 0), new Vector2(4, 0), new Vector2(0, 1), new Vector2(4, 1)));
            // The first segment stops at (1,1), short of the line x + y = 4.
            Assert.False(LineSegment2.SegmentsIntersect(new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 4), new Vector2(4, 0)));
            Assert.True(LineSegment2.SegmentsCross(new Vector2(0, 0), new Vector2(4, 4), new Vector2(0, 4), new Vector2(4, 0)));
            // The second segment only touches the first at (2,0), which does not count as a cross.
            Assert.False(LineSegment2.SegmentsCross(new Vector2(0, 0), new Vector2(4, 0), new Vector2(2, 0), new Vector2(2, 3)));
            // (1,1) projects straight down onto the segment from (0,0) to (2,0) at (1,0), and the
            // squared distance is 1.
            Assert.Equal(new Vector2(1, 0), LineSegment2.ProjectToSegmentSqr(new Vector2(1, 1), new Vector2(0, 0), new Vector2(2, 0), out float sqr));
            Assert.Equal(1f, sqr, 4);
        }
    }
}
