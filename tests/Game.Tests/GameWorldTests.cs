/*
 * Runs the game's screen, character, hotspot, cursor, snoop, sorting, camera and fade systems end
 * to end, with every screen built in code and each test checking what the running engine produces.
 * GameWorldTest's constructor boots the systems and gives shared database entries and the
 * character prefab their art through reflection. It then registers a content builder per scene and
 * loads the main menu. Each test enters a screen through the screen system and steps the Engine
 * frame by frame. Every screen builder overwrites the shared room field, so room always holds the
 * screen loaded last. Dispose undoes each art change and empties the registered scenes, so the
 * next test starts from the same setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;
using ZalveTec.Actions;
using ZalveTec.AI;
using ZalveTec.Cameras;
using ZalveTec.Databases;
using ZalveTec.Fade;
using ZalveTec.GlobalState;
using ZalveTec.Larry;
using ZalveTec.Savegame;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace Game.Tests
{
    /// <summary>
    /// The boot object running in the main menu, with the game's screens as scenes: a load builds the screen as its scene
    /// file holds it (camera rig with the fade, walk, tint, scale and sort maps, bounds, positions, enter actions, the
    /// bartender's hotspot, a parallax layer and a start trigger entering the screen). Larry's outfit, the snoops and the
    /// character prefab carry their art (sprites, scalemap, hotspot collider, snoop marker) as the project's assets do.
    /// </summary>
    public abstract class GameWorldTest : GameTest
    {
        /// <summary>
        /// logs gets every message the engine logs. errors gets only Error and Exception messages,
        /// each with its stack trace, and NoErrors asserts that this list is empty at the end of a
        /// test.
        /// </summary>
        protected readonly List<string> logs = new List<string>(), errors = new List<string>();
        /// <summary>The screen loaded last.</summary>
        protected Room room;
        /// <summary>The screens entered, in order.</summary>
        protected readonly List<string> entered = new List<string>();
        /// <summary>
        /// Holds the undo closures that art adds, one per changed field. Dispose runs them in the
        /// order they were added.
        /// </summary>
        private readonly List<Action> restore = new List<Action>();

        /// <summary>
        /// References that one screen builder creates. Map, Tint and Bounds back the first entries
        /// of the screen info lists, named Walkmap, Tintmap and Bounds. Crowded, Dark and Zoomed
        /// back the alternates that commands select by name.
        /// </summary>
        protected class Room
        {
            public ScreenInfo Info;
            public Camera Lens;
            public LarryCameraComponent Rig;
            public PostProcessProfile Profile;
            public PolygonalMapXY Map, Crowded;
            public TintmapData Tint, Dark;
            public ScreenBoundsComponent Bounds, Zoomed;
            public HotspotComponent Bartender;
            public ParallaxComponent Hills;
            /// <summary>
            /// Keyed by spot name. The same name labels the screen position entry, which is what a
            /// screen change's positionName selects, such as BarDoor.
            /// </summary>
            public readonly Dictionary<string, Waypoint> Spots = new Dictionary<string, Waypoint>();
        }

        protected GameWorldTest()
        {
            // Must run before anything that calls Sys or reads a database, because the art and
            // scene registrations below use both.
            BootSystems();
            // Subscribed before the main menu loads, so messages from every later frame are
            // captured, including those from the log commands that tests use as markers.
            Application.logMessageReceived += (condition, stack, type) =>
            {
                logs.Add(condition);
                if (type == LogType.Exception || type == LogType.Error)
                {
                    errors.Add(condition + " " + stack);
                }
            };
            // The outfit entries are shared database assets. art swaps their outfitData for the
            // code-built prefab only for this test, and Dispose writes the old value back.
            art(CBDatabaseManager.GetDatabase<CharacterOutfitDatabase>().GetEntry("outfit-larry"), "outfitData", Outfit("Larry outfit"));
            art(CBDatabaseManager.GetDatabase<CharacterOutfitDatabase>().GetEntry("outfit-bartender"), "outfitData", Outfit("Bartender outfit"));
            foreach (string snoop in new[] { "snoop-larry", "snoop-bartender" })
            {
                // Both snoop types get the same marker prefab: it shows over 0.2 s, hides over 0.2
                // s and idles 0.5 s. The snoop test's 0.25 s waits are longer than the show and
                // hide times.
                art(CBDatabaseManager.GetDatabase<SnoopDatabase>().GetEntry(snoop), "snoopPrefab", Prefab<SnoopComponent>("Snoop", "{'showDuration':0.2,'hideDuration':0.2,'idleDuration':0.5}"));
            }
            // The character prefab is read from the character system's private field, and
            // characterArt adds to it the scaled outfit part, the hotspot collider and the snoop
            // marker.
            characterArt((CharacterComponent)Get(Characters, "characterPrefab"));
            // Builders run when their scene loads, so they are registered before LoadScene. The
            // main menu builds only a camera rig and leaves room unset.
            SceneManager.RegisterSceneContent("MainMenu", () => rig(new Room()));
            // Tests reach this scene through the screen id screen-bar. Its Door spot at (-8,-4)
            // faces right, where Larry arrives, and its Counter spot at (6,-3) faces front, where
            // the bartender stands.
            SceneManager.RegisterSceneContent("LeftysBar", () => room = screen("LeftysBar", ("Door", -8, -4, AgentAlignmentEnum.Right), ("Counter", 6, -3, AgentAlignmentEnum.Front)));
            SceneManager.RegisterSceneContent("Street", () => room = screen("Street", ("BarDoor", 0, -4, AgentAlignmentEnum.Back)));
            // entered is what Entering counts to tell that a screen change has finished.
            Sys<ScreenSystem>().ScreenEnterEvent += (screen, info) => entered.Add(screen.KeyId);
            SceneManager.LoadScene("MainMenu");
            // One frame lets the main menu's content build before a test starts.
            Engine.RunFrame();
        }

        public override void Dispose()
        {
            // Restores each field art changed, in the order the changes were made.
            restore.ForEach(a => a());
            foreach (string scene in new[] { "MainMenu", "LeftysBar", "Street" })
            {
                // Replaces each builder with an empty one, so a later load of these scenes builds
                // nothing from this test.
                SceneManager.RegisterSceneContent(scene, () => { });
            }
            base.Dispose();
        }

        /// <summary>Gives a shared database entry its art for this test only.</summary>
        protected void art(object entry, string field, object value)
        {
            // The old value is read before the overwrite, so the restore closure can put it back
            // after the test ends, even when an assertion fails.
            object old = Get(entry, field);
            Set(entry, field, value);
            restore.Add(() => Set(entry, field, old));
        }

        #region helpers
        /// <summary>
        /// Compares the length of the difference against the tolerance. Vector2 and Vector3
        /// arguments widen to Vector4 with zero components, so one helper serves positions, sizes
        /// and colours.
        /// </summary>
        protected static void Near(Vector4 expected, Vector4 actual, float tolerance = 0.001f) => Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", not " + actual);
        /// <summary>
        /// The failure message lists every captured error with its stack trace.
        /// </summary>
        protected void NoErrors() => Assert.True(errors.Count == 0, string.Join("\n", errors));
        protected static T Sys<T>() where T : CBSystem => SystemManager.GetSystem<T>();
        /// <summary>
        /// Test JSON is written with single quotes to avoid escaping. Every single quote becomes a
        /// double quote, so no JSON value built here can contain an apostrophe.
        /// </summary>
        protected static string Q(string json) => json.Replace('\'', '"');
        /// <summary>
        /// Invariant culture keeps the decimal point a dot in both JSON and queued mouse events,
        /// whatever the machine's locale.
        /// </summary>
        protected static string F(float value) => value.ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// A database reference serialized by its KeyId. Who wraps one as the 'character' field
        /// that character commands read.
        /// </summary>
        protected static string Ref(string id) => "{'KeyId':'" + id + "'}";
        protected static string Who(string id) => "'character':" + Ref(id);
        protected static CharacterSystem Characters => Sys<CharacterSystem>();
        protected static CBDatabaseRef LarryId => DbRef("char-larry");
        /// <summary>A cutscene that waits the seconds.</summary>
        protected static string Cutscene(float seconds) => "{'$type':'ZalveTec.Actions.CBStartCutsceneStatement'},{'$type':'ZalveTec.Actions.CBWaitCommand','waitParameter':{'$type':'ZalveTec.Actions.CBConstantFloatParameter','constValue':" + F(seconds) + "}},{'$type':'ZalveTec.Actions.CBEndCutsceneStatement'}";
        protected static CBDatabaseRef DbRef(string id) => new CBDatabaseRef(id);
        /// <summary>
        /// Tests poll logs for these messages to learn that an action has reached a given
        /// statement. The message is spliced in raw, so it cannot contain quotes.
        /// </summary>
        protected static string log(string message) => "{'$type':'ZalveTec.Actions.CBLogCommand','message':{'$type':'ZalveTec.Actions.CBConstantStringParameter','constValue':'" + message + "'}}";
        /// <summary>A statement of the game's own (ZalveTec.Larry) with its serialized fields.</summary>
        protected static string Cmd(string type, string fields = "") => "{'$type':'ZalveTec.Larry." + type + "'" + (fields.Length > 0 ? "," + fields : "") + "}";
        /// <summary>An asset of the game's own type named (a condition or expression element, say) with the JSON's fields.</summary>
        protected static T Asset<T>(string type, string json) where T : ScriptableObject
        {
            // The type name is looked up in the game assembly under ZalveTec.Larry. With
            // throwOnError set, a mistyped name throws at once instead of returning null.
            T asset = (T)ScriptableObject.CreateInstance(typeof(ScreenSystem).Assembly.GetType("ZalveTec.Larry." + type, true));
            // FromJsonOverwrite leaves untouched any fields the JSON does not name.
            JsonUtility.FromJsonOverwrite(Q(json), asset);
            return asset;
        }

        /// <summary>Runs the statements (JSON list items) as an action started through the action system.</summary>
        protected static CBAction Run(string statements, params (string name, UnityEngine.Object value)[] bindings)
        {
            // The statements become one JSON list. The bindings give exposed names such as 'stool'
            // or 'door' the scene objects that the commands' exposedName fields point to.
            CBAction action = Action("[" + statements + "]", bindings);
            Sys<ActionSystem>().StartAction(action);
            // Two frames let commands that finish at once complete before returning. Callers keep
            // the returned action to poll IsActive for commands that wait.
            Engine.RunFrames(2);
            return action;
        }

        /// <summary>An inactive scene object at the local position; activate it once its components are set.</summary>
        protected static GameObject Obj(string name, float x = 0f, float y = 0f, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            // Components added to an inactive object do not get Awake or OnEnable yet. Those run
            // only when the caller activates the object, after With has written their fields.
            go.SetActive(false);
            // worldPositionStays false keeps the given coordinates local to the parent.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        /// <summary>The object's component of the type (added if missing) with its serialized fields set.</summary>
        protected static T With<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            // Fields are written by name through Set, so private serialized fields can be filled
            // the same way as public ones.
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            foreach (var f in fields)
            {
                Set(component, f.field, f.value);
            }
            return component;
        }

        /// <summary>
        /// Like Obj followed by With, but the object is activated at once, for components whose
        /// fields are complete when created.
        /// </summary>
        protected static T Placed<T>(string name, float x, float y, params (string field, object value)[] fields) where T : Component
        {
            GameObject go = Obj(name, x, y);
            T component = With<T>(go, fields);
            go.SetActive(true);
            return component;
        }

        /// <summary>A prefab (an asset object) of the component with the JSON's fields.</summary>
        protected static T Prefab<T>(string name, string json = "{}", Transform parent = null) where T : Component
        {
            // MakePrefab turns the new object into an asset object, so the component is a template
            // that the game instantiates, not a live scene object.
            GameObject go = Engine.MakePrefab(new GameObject(name));
            go.transform.SetParent(parent, false);
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            JsonUtility.FromJsonOverwrite(Q(json), component);
            return component;
        }

        /// <summary>
        /// Deserializes a plain serializable class, such as a layer ref or a screen info entry,
        /// from single-quoted JSON.
        /// </summary>
        protected static T Data<T>(string json) => JsonUtility.FromJson<T>(Q(json));

        protected static PolygonalMapXY WalkMap(string name, float left, float right, float bottom, float top)
        {
            // One rectangle with corners taken counterclockwise from bottom left and an empty hole
            // list. WalkMap(-12, 12, -8, 0) gives a floor 24 wide and 8 deep.
            PolygonWithHoles2 floor = new PolygonWithHoles2(new[] { new Vector3(left, bottom), new Vector3(right, bottom), new Vector3(right, top), new Vector3(left, top) }, new Vector3[0][]);
            PolygonalMapXYData data = ScriptableObject.CreateInstance<PolygonalMapXYData>();
            // The mesh, visibility graph and boundary are all computed from the same floor, so the
            // single polygon entry stays consistent for pathfinding.
            data.Polygons.Add(new PolygonalMapXYPolygonData(PolygonTools.PolygonToMesh(floor), PolygonTools.ComputeVisibilityGraph(floor), PolygonTools.GetBoundary(floor)));
            return Placed<PolygonalMapXY>(name, 0, 0, ("mapData", data));
        }

        /// <summary>
        /// Gives null when the character is not spawned on the current screen; several tests assert
        /// exactly that after a character moves elsewhere.
        /// </summary>
        protected static CharacterComponent Character(string id) => Characters.GetCharacter(DbRef(id));
        /// <summary>
        /// Outfit names every frame sprite after its sheet, so the sprite's name tells which
        /// animation is playing, such as walk-right.
        /// </summary>
        protected static string Shown(CharacterComponent character) => character.GetComponentInChildren<SpriteRenderer>().sprite.name;
        /// <summary>
        /// True when any AudioSource found in the scene is playing a clip of that name, which is
        /// how footstep tests tell StepWood from StepPavement.
        /// </summary>
        protected static bool Sounding(string clip) => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(source => source.clip != null && source.clip.name == clip && source.isPlaying);
        protected static Vector4 Tint(Renderer renderer)
        {
            // Tint is read from the renderer's property block, not its material, so it reflects
            // the per-renderer colour that the tintmap writes under _Color.
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(block);
            return block.GetVector("_Color");
        }

        /// <summary>Loads the screen from where the player is, through the screen system, and waits until it is entered.</summary>
        protected void Enter(string screenId, string action = null) => Entering(() => Sys<ScreenSystem>().LoadScreen(DbRef(screenId), action));

        /// <summary>Starts a screen change and waits until the next screen is entered and the game state is back.</summary>
        protected void Entering(Action start)
        {
            // The count is taken before start, so an entry recorded earlier cannot satisfy the
            // wait.
            int count = entered.Count;
            start();
            // All three must hold within the limit of 600 given to RunUntil: a new screen entered,
            // no change still in progress, and the game state back at state-ingame. Otherwise the
            // test fails here.
            Assert.True(Engine.RunUntil(() => entered.Count > count && !Sys<ScreenSystem>().IsScreenChanging() && Sys<GlobalStateSystem>().GetGameState().KeyId == "state-ingame", 600));
            // Two more frames let the screen's enter actions run before the caller asserts.
            Engine.RunFrames(2);
        }

        /// <summary>The bar's back door: a hotspot on the hotspot layer, active while its variable is, with its collider.</summary>
        protected static HotspotComponent DoorHotspot(string fields = "")
        {
            GameObject go = Obj("Back door", -10, -2);
            // Layer 9, the same layer characterArt gives the character hotspot collider.
            go.layer = 9;
            // A 2 by 2 square centred on the door, covering x -11 to -9 and y -3 to -1, which is
            // where Point(-10, -2) lands.
            With<PolygonCollider2D>(go).points = new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
            HotspotComponent door = With<HotspotComponent>(go);
            // isActiveExpression holds a bool variable element that reads DoorOpen and a result
            // element that returns that element; $id and $ref link them to the expression. fields
            // is spliced inside the object, so it must start with a comma.
            JsonUtility.FromJsonOverwrite(Q("{'cursor':" + Ref("cursor-wait") + ",'isActiveExpression':{'$id':'door','elements':[{'$id':'door-open','$type':'ZalveTec.Variables.CBBoolVariableElement','expr':{'$ref':'#door'}," +
                "'boolVariable':" + DoorOpen + "}],'result':{'$type':'ZalveTec.Expressions.CBBoolResultElement','expr':{'$ref':'#door'},'result':{'$ref':'#door-open'}}}" + fields + "}"), door);
            // Links the collider to the door. The hotspot test asserts that the collider is
            // disabled once the door's expression turns false.
            With<HotspotColliderComponent>(go, ("linkedHotspot", door));
            go.SetActive(true);
            return door;
        }

        /// <summary>
        /// Names the door's bool variable by savegame id with value true. Tests pass it to
        /// VariableSystem.Set with false to make the door inactive.
        /// </summary>
        protected const string DoorOpen = "{'savegameId':'var-door-open','value':true}";

        /// <summary>Moves the mouse over the world point as the room's camera shows it.</summary>
        protected void Point(float x, float y)
        {
            // The world point is mapped to viewport coordinates from 0 to 1 and then scaled to
            // pixels. The viewport centre on a 1920 by 1080 screen queues "mouse 960 540".
            Vector3 viewport = room.Lens.WorldToViewportPoint(new Vector3(x, y, 0f));
            Input.QueueEvent("mouse " + F(viewport.x * Screen.width) + " " + F(viewport.y * Screen.height));
            // Two frames let the hotspot and cursor systems react to the new mouse position.
            Engine.RunFrames(2);
        }

        /// <summary>Larry as the main character, on the bar's screen at the door.</summary>
        protected CharacterComponent LarryInTheBar()
        {
            // The main character is set before entering, so Larry spawns on the bar's screen. The
            // screen test asserts that he lands on the Door spot at (-8,-4), and he shows
            // wait-right, the Door spot's facing.
            Characters.SetMainCharacter(LarryId);
            Enter("screen-bar");
            return Character("char-larry");
        }
        #endregion

        #region the scenes
        /// <summary>The camera rig every scene holds: its main camera, the Larry camera and the fade effect on a profile.</summary>
        private static Room rig(Room r)
        {
            // Every scene, including the main menu, builds this rig, so the camera and fade
            // systems find a component after any load.
            GameObject go = Obj("Camera rig");
            r.Lens = Obj("Lens", 0, 0, go.transform).AddComponent<Camera>();
            r.Lens.orthographic = true;
            // An orthographic size of 4.5 shows 9 world units vertically, or 16 by 9 at a 16:9
            // aspect. The snoop test scales markers by this value.
            r.Lens.orthographicSize = 4.5f;
            // z -10 keeps the lens in front of the sprites, which all sit at z 0.
            r.Lens.transform.localPosition = new Vector3(0f, 0f, -10f);
            r.Lens.gameObject.SetActive(true);
            // CameraComponent wraps the lens, and the CameraCollection registers it as a main
            // camera.
            CameraComponent view = With<CameraComponent>(r.Lens.gameObject, ("camera", r.Lens));
            r.Profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            // The fade settings live on this profile. The fade test fetches them with
            // TryGetSettings and checks their mode, mask and centre.
            r.Profile.AddSettings<LarryFade>();
            With<CameraCollection>(go, ("activateWhenEnabled", true), ("deactivateWhenDisabled", true)).MainCameras.Add(view);
            // The Larry camera moves the rig's own transform. Its effect volume is the
            // PostProcessVolume whose sharedProfile the post-effect command sets and clears.
            r.Rig = With<LarryCameraComponent>(go, ("cameraTransforms", go.transform), ("effectVolume", With<PostProcessVolume>(go)));
            // The fade component drives the profile's LarryFade settings. The fade test
            // deactivates the rig and expects the fade system to lose the component and the
            // settings to be disabled.
            With<LarryFadeComponent>(go, ("postProfile", r.Profile), ("ActivateWhenEnabled", true), ("DeactivateWhenDisabled", true));
            // Activated last, so every rig component wakes with its fields already set.
            go.SetActive(true);
            return r;
        }

        private static Room screen(string scene, params (string name, float x, float y, AgentAlignmentEnum facing)[] spots)
        {
            Room r = rig(new Room());
            // The main floor spans x -12 to 12 and y -8 to 0. The crowded alternate keeps only the
            // left half, x -12 to 0.
            r.Map = WalkMap("Walkmap", -12, 12, -8, 0);
            r.Crowded = WalkMap("Crowded walkmap", -12, 0, -8, 0);
            // Each 2 by 2 texture is filled by the loop, where i % 2 gives the column and i / 2
            // the row, so all four pixels get the colour. Orange is (1, 0.5, 0).
            Texture2D orange = new Texture2D(2, 2), black = new Texture2D(2, 2);
            for (int i = 0; i < 4; i++)
            {
                orange.SetPixel(i % 2, i / 2, new Color(1f, 0.5f, 0f));
                black.SetPixel(i % 2, i / 2, Color.black);
            }
            // The depth test asserts that intensity 0.5 gives a halfway mix of white and orange,
            // (1, 0.75, 0.5), and that the Dark map at intensity 1 gives plain black.
            r.Tint = Asset<TintmapData>("{'intensity':0.5}");
            r.Dark = Asset<TintmapData>("{'intensity':1}");
            Set(r.Tint, "texture", orange);
            Set(r.Dark, "texture", black);
            // A quad covering x 0 to 13 and y -9 to 1, with UVs running from 0 to 1 across it. In
            // the depth test, objects at x 4 and x 6 get tinted and the bottle at x -6 stays
            // white.
            Mesh lamplight = new Mesh { vertices = new[] { new Vector3(0, -9), new Vector3(13, -9), new Vector3(13, 1), new Vector3(0, 1) }, uv = new[] { Vector2.zero, Vector2.right, Vector2.one, Vector2.up }, triangles = new[] { 0, 2, 1, 0, 3, 2 } };
            Placed<MeshCollider>("Tint surface", 0, 0).sharedMesh = lamplight;
            Placed<TintmapController>("Tintmap", 0, 0, ("tintmapLayer", Data<ZalveTec.References.LayerRef>("{'layerName':'Default'}")));
            // Scale falls linearly from 100 at y -8 to 50 at y 0. At y -4 that is 75, giving scale
            // 0.75; at y -3 it is 68.75, and at y -6 it is 87.5.
            Placed<ScalemapController>("Scalemap", 0, 0, ("scaleMap", Asset<ScalemapData>("{'Entries':{'list':[{'Y':-8,'Scale':100},{'Y':0,'Scale':50}]}}")));
            // Sorting order falls from 100 at y -8 to 0 at y 0. At y -4 the order is 50, at y -6
            // it is 75, and the crates at y -2 get 25.
            Placed<SortmapController>("Sortmap", 0, 0, ("sortMap", Asset<SortmapData>("{'minEntry':{'Y':-8,'OrderInLayer':100},'maxEntry':{'Y':0,'OrderInLayer':0}}")));
            r.Bounds = Placed<ScreenBoundsComponent>("Bounds", 0, 0);
            // Centre (4,-2) with extents 8 by 4.5 gives a 16 by 9 box, which
            // SetScreenBoundsCommand selects by the name Zoomed.
            r.Zoomed = Placed<ScreenBoundsComponent>("Zoomed bounds", 0, 0, ("center", new Vector3(4, -2)), ("extents", new Vector3(8, 4.5f)));
            // The hills sit at y 5 and follow the camera at half its x and minus a quarter of its
            // y. The camera test checks their offset against the eased view.
            r.Hills = Placed<ParallaxComponent>("Hills", 0, 5, ("speedX", 0.5f), ("speedY", -0.25f));
            // Placed at the origin with no collider of its own. The character hotspot list below
            // ties it to the bartender, so pointing at the bartender at (6,-3) selects it.
            r.Bartender = Placed<HotspotComponent>("Bartender hotspot", 0, 0, ("hoverText", DbRef("text-char-bartender")), ("cursor", DbRef("cursor-wait")));
            List<ScreenInfoPositionListEntry> positions = new List<ScreenInfoPositionListEntry>();
            foreach (var spot in spots)
            {
                // Each spot gets a waypoint with the spot's facing and a screen position pointing
                // at that waypoint, listed under the spot's name.
                GameObject go = Obj(spot.name, spot.x, spot.y);
                r.Spots[spot.name] = With<Waypoint>(go, ("alignment", spot.facing));
                positions.Add(new ScreenInfoPositionListEntry(spot.name) { Position = With<ScreenPosition>(go, ("waypoint", r.Spots[spot.name])) });
                go.SetActive(true);
            }
            // Binds char-bartender to the bartender hotspot through the private hotspotComponent
            // field.
            ScreenInfoCharacterHotspotListEntry bartender = Data<ScreenInfoCharacterHotspotListEntry>("{'character':" + Ref("char-bartender") + "}");
            Set(bartender, "hotspotComponent", r.Bartender);
            ScreenInfoCharacterHotspotList hotspots = new ScreenInfoCharacterHotspotList();
            Set(hotspots, "list", new List<ScreenInfoCharacterHotspotListEntry> { bartender });
            // Each screen gets one named enter action. The street's is FromBar and the bar's is
            // FromStreet, and when that name is given the action logs "entered <scene> <name>".
            string from = scene == "Street" ? "FromBar" : "FromStreet";
            GameObject info = Obj("Screen info");
            // The menu enter action logs "menu enter <scene>". The screen test shows that it runs
            // on a plain load and not when a change names an enter action.
            r.Info = With<ScreenInfo>(info, ("screenMenuEnterAction", Action("[" + log("menu enter " + scene) + "]")), ("screenPositionList", positions),
                ("screenWalkmapList", new List<ScreenInfoWalkmapListEntry> { new ScreenInfoWalkmapListEntry("Walkmap") { Walkmap = With<WalkmapComponent>(r.Map.gameObject, ("linkedMap", r.Map)) }, new ScreenInfoWalkmapListEntry("Crowded") { Walkmap = With<WalkmapComponent>(r.Crowded.gameObject, ("linkedMap", r.Crowded)) } }),
                ("screenTintmapList", new List<ScreenInfoTintmapListEntry> { new ScreenInfoTintmapListEntry("Tintmap") { Tintmap = r.Tint }, new ScreenInfoTintmapListEntry("Dark") { Tintmap = r.Dark } }),
                ("screenBoundsList", new List<ScreenInfoBoundsListEntry> { new ScreenInfoBoundsListEntry("Bounds") { Bounds = r.Bounds }, new ScreenInfoBoundsListEntry("Zoomed") { Bounds = r.Zoomed } }),
                ("screenEnterActionList", new List<ScreenInfoEnterActionListEntry> { new ScreenInfoEnterActionListEntry(from) { LinkedAction = Action("[" + log("entered " + scene + " " + from) + "]") } }),
                ("characterHotspotList", hotspots));
            // Activated only after every list is set, so the screen system reads a complete
            // ScreenInfo.
            info.SetActive(true);
            // CBExecuteOnStart runs EnterScreenCommand when the scene starts, with fade-in on the
            // screen change.
            Placed<CBExecuteOnStart>("Enter screen", 0, 0, ("action", Action("[" + Cmd("EnterScreenCommand", "'fadeInOnScreenChange':true") + "]")));
            return r;
        }
        #endregion

        #region the art
        /// <summary>An outfit: a sprite body with wait, walk and talk animations facing front and right (a happy wait too), a front idle, a
        /// sitting stance reached by a sit-down transition, and a Spine arm for the special wave; the walk steps at half its sheet.</summary>
        private static CharacterOutfit Outfit(string name)
        {
            // The outfit prefab's root holds the sprite body, the Spine arm and all animation and
            // stance collections.
            CharacterOutfit outfit = Prefab<CharacterOutfit>(name);
            // Sheet identifiers. Each one also names its frames, which is what Shown reads back.
            string[] sheets = { "wait-front", "wait-front-happy", "wait-right", "walk-front", "walk-right", "talk-front", "talk-right", "idle-front", "sit-down", "sit-wait", "sit-talk" };
            // Each sheet is a looping 100 by 200 pixel frame pivoted at bottom centre (50,0); walk
            // sheets repeat it for two frames. At scale 0.75 the camera test's figures treat this
            // sprite as 0.75 by 1.5 units.
            SpriteCharacterAnimator body = Prefab<SpriteCharacterAnimator>("Body", "{'animations':{'list':[" + string.Join(",", sheets.Select(id => "{'Identifier':'" + id + "','AnimationSheet':{'frameSprites':[" +
                string.Join(",", Enumerable.Repeat("{'name':'" + id + "','m_Rect':{'m_Width':100,'m_Height':200},'m_Pivot':{'x':50,'y':0}}", id.StartsWith("walk") ? 2 : 1)) + "],'loop':true}}")) + "]}}", outfit.transform);
            // Each walk sheet fires a walk-sound event at time 0.5. Tests see it as StepWood on
            // the bar's default ground and StepPavement on the rug.
            Set(body, "eventCollection", Asset<CharacterAnimatorEventCollection>("{'events':{'list':[" + string.Join(",", new[] { "walk-front", "walk-right" }.Select(id =>
                "{'AnimationReference':{'Identifier':'" + id + "'},'Events':{'list':[{'Time':0.5,'Type':'Sound','IsWalkSound':true}]}}")) + "]}}"));
            SkeletonAnimation arm = Prefab<SkeletonAnimation>("Arm", "{}", outfit.transform);
            // A single 0.5 s wave animation. The command test finds it still playing at 0.3 s and
            // finished soon after.
            arm.skeletonDataAsset = Asset<SkeletonDataAsset>("{'animations':[{'name':'wave','duration':0.5,'events':[]}]}");
            SpineCharacterAnimator waving = arm.gameObject.AddComponent<SpineCharacterAnimator>();
            // The Spine animator plays wave once on track 0 without looping.
            JsonUtility.FromJsonOverwrite(Q("{'animations':{'list':[{'Identifier':'wave','Tracks':{'list':[{'Animation':'wave','TrackIndex':0,'Loop':false}]}}]}}"), waving);
            // Builds an animation data entry that refers to a sheet by identifier; bind later
            // fills in its animator.
            string data(string id) => "{'AnimationRef':{'Identifier':'" + id + "'}}";
            // One facing: wait, walk and talk of the given side. Only the front side gets the
            // happy emotion wait, and idles are inserted as given.
            string facing(string alignment, string side, string idles = "") => "{'Alignment':'" + alignment + "','Animations':{'defaultWaitAnimationData':" + data("wait-" + side) +
                ",'defaultWalkAnimationData':" + data("walk-" + side) + ",'defaultTalkAnimation':" + data("talk-" + side) + ",'emotionWaitAnimations':{'list':[" +
                (side == "front" ? "{'Emotion':{'Identifier':'happy'},'AnimationData':" + data("wait-front-happy") + "}" : "") + "]},'idleAnimations':{'list':[" + idles + "]}}}";
            // Two collections sit on the same outfit object. Stances pick between them by name
            // further down.
            CharacterAnimationCollection standing = outfit.gameObject.AddComponent<CharacterAnimationCollection>(), sitting = outfit.gameObject.AddComponent<CharacterAnimationCollection>();
            // Standing covers Front and Right only; Front carries one idle of frequency 1 that may
            // also play in cutscenes. The animation test asserts that facing Left shows the front
            // sheet.
            JsonUtility.FromJsonOverwrite(Q("{'Name':'Standing','AvailableDirections':{'list':[" + facing("Front", "front", "{'Frequency':1,'Identifier':'idle','AnimationData':" + data("idle-front") + ",'PlayableInCutscenes':true}") + "," + facing("Right", "right") + "]}}"), standing);
            // Sitting has only a front facing with wait and talk, and no walk animation.
            JsonUtility.FromJsonOverwrite(Q("{'Name':'Sitting','AvailableDirections':{'list':[{'Alignment':'Front','Animations':{'defaultWaitAnimationData':" + data("sit-wait") + ",'defaultTalkAnimation':" + data("sit-talk") + "}}]}}"), sitting);
            CharacterStanceCollection stances = outfit.gameObject.AddComponent<CharacterStanceCollection>();
            // Two stances and a single stand-to-sit transition, which plays sit-down when facing
            // Front or Right.
            JsonUtility.FromJsonOverwrite(Q("{'stances':{'list':[{'Identifier':'stand','Name':'Standing'},{'Identifier':'sit','Name':'Sitting'}]},'transitions':{'list':[{'StartStance':{'Identifier':'stand'},'TargetStance':{'Identifier':'sit'}," +
                "'transitionAnimations':{'list':[{'Alignment':'Front','AnimationData':" + data("sit-down") + "},{'Alignment':'Right','AnimationData':" + data("sit-down") + "}]}}]}}"), stances);
            Set(outfit, "stanceCollection", stances);
            // Declares the happy emotion, exposes wave for PlayCharacterAnimationCommand, and
            // starts in the stand stance.
            JsonUtility.FromJsonOverwrite(Q("{'emotions':{'list':[{'Name':'Happy','Identifier':'happy'}]},'exposedAnimations':{'list':[" + data("wave") + "]},'defaultStanceReference':{'Identifier':'stand'}}"), outfit);
            // The stance list is a private field read through reflection. Each stance gets its
            // collection by identifier: stand gets Standing, and any other gets Sitting.
            foreach (CharacterStance stance in stances.GetType().GetField("stances", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(stances) as IEnumerable)
            {
                stance.AnimationCollection = stance.Identifier == "stand" ? standing : sitting;
            }
            // Runs only after every collection is filled, so each animation data entry reachable
            // from these four holders gets an animator.
            foreach (object holder in new object[] { standing, sitting, stances, outfit })
            {
                // wave goes to the Spine arm, and every other identifier goes to the sprite body.
                bind(holder, id => id == "wave" ? (CharacterAnimator)waving : body);
            }
            return outfit;
        }

        /// <summary>Points every animation of the outfit's data at the animator that plays it.</summary>
        private static void bind(object o, Func<string, CharacterAnimator> animator)
        {
            if (o is CharacterAnimationData d)
            {
                // An entry without an identifier gets no animator, and entries from facings that
                // leave an animation out keep it unset.
                d.Animator = d.AnimationRef.Identifier == null ? null : animator(d.AnimationRef.Identifier);
            }
            else if (o is IEnumerable list && !(o is string))
            {
                foreach (object item in list)
                {
                    bind(item, animator);
                }
            }
            else if (o != null && (o is MonoBehaviour || (o.GetType().IsClass && !(o is UnityEngine.Object) && o.GetType().Namespace == "ZalveTec.Larry")))
            {
                // Walks up the base types and stops before MonoBehaviour or object. DeclaredOnly
                // makes each level list only its own fields, so no field is visited twice.
                for (Type type = o.GetType(); type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Fields holding Unity objects are skipped, so the walk stays inside the
                        // holder's own data and does not follow references to other components or
                        // assets.
                        if (!typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
                        {
                            bind(field.GetValue(o), animator);
                        }
                    }
                }
            }
        }

        /// <summary>The character prefab's parts that the boot object leaves out: the scaled part holding the outfit, the hotspot collider and the snoop marker above it.</summary>
        private static void characterArt(CharacterComponent character)
        {
            // The scaled part sits between the character and its outfit. The character scales it
            // through the scalemap, and the outfit is spawned beneath it, so sprite and collider
            // scale together.
            ScalemapComponent scaled = Prefab<ScalemapComponent>("Scaled", "{}", character.transform);
            Set(character, "characterScalemap", scaled);
            Set(character.GetComponent<CharacterAnimationController>(), "outfitParent", scaled.transform);
            // The hotspot collider goes on layer 9, like the door hotspot, and reads the
            // BoxCollider2D on its own object. The animation test checks that collider's size
            // against the scaled sprite.
            CharacterColliderComponent hit = Prefab<CharacterColliderComponent>("Hotspot", "{}", character.transform);
            hit.gameObject.layer = 9;
            With<CharacterColliderComponent>(hit.gameObject, ("characterCollider", hit.GetComponent<BoxCollider2D>()), ("characterTransform", character.transform), ("characterComponent", character),
                ("characterAnimatorController", character.GetComponent<CharacterAnimationController>()));
            // The snoop marker position uses the snoop-larry type. The snoop test expects the main
            // character's marker to stay hidden.
            With<CharacterSnoopPosition>(Prefab<Transform>("Snoop position", "{}", character.transform).gameObject, ("characterComponent", character), ("snoopType", DbRef("snoop-larry")));
        }
        #endregion
    }

    public class GameWorldScreenTests : GameWorldTest
    {
        /// <summary>
        /// Both helpers build the named game asset from its fields and return its current value, so
        /// a test can check conditions and expression elements directly.
        /// </summary>
        private static bool condition(string type, string fields) => Asset<CBCondition>(type, "{" + fields + "}").GetValue();
        private static bool element(string type, string fields) => Asset<ZalveTec.Expressions.CBBoolElement>(type, "{" + fields + "}").GetValue();

        [Fact]
        public void LoadingAScreenPassesTheLoadingStateEntersItWithItsSavedMapsAndRunsTheMenuOrNamedEnterAction()
        {
            ScreenSystem screens = Sys<ScreenSystem>();
            GlobalStateSystem states = Sys<GlobalStateSystem>();
            List<string> events = new List<string>();
            // Each event records the game state or changing flag at the moment it fires, which
            // lets the test check their order.
            screens.ScreenChangeStartedEvent += s => events.Add("started " + s.KeyId + " " + states.GetGameState().KeyId);
            screens.ScreenChangeFinishedEvent += s => events.Add("loaded " + s.KeyId + " " + screens.IsScreenChanging());
            // Compares the ScreenInfo passed to the event with the one this load's builder made.
            screens.ScreenEnterEvent += (s, info) => events.Add("entered " + s.KeyId + " " + (info == room.Info));
            Characters.SetMainCharacter(LarryId);

            screens.LoadScreen(DbRef("screen-bar"));
            // After one frame the change must already be under way.
            Engine.RunFrame();
            Assert.True(element("ScreenIsChangingElement", ""));
            // Waits up to a limit of 300 for the state to return to state-ingame.
            Assert.True(Engine.RunUntil(() => states.GetGameState().KeyId == "state-ingame", 300));

            // Expected order: the change starts in state-loading, the load finishes while the
            // change still counts as running, and the screen is then entered with its own info.
            Assert.Equal(new[] { "started screen-bar state-loading", "loaded screen-bar True", "entered screen-bar True" }, events);
            Assert.False(element("ScreenIsChangingElement", ""));
            // A plain load applies the first entry of each list: Walkmap, Tintmap and Bounds.
            Assert.Same(room.Map, Get(Sys<PathfindingSystem>(), "currentMap"));
            Assert.Same(room.Tint, TintmapController.Instance.Tintmap);
            Assert.Same(room.Bounds, Sys<LarryCameraSystem>().GetScreenBoundComponent());
            Engine.RunFrames(2);
            Assert.Contains("menu enter LeftysBar", logs);
            // The z is taken from the waypoint's map coordinate, so only x and y come from the
            // Door spot.
            Assert.Equal(new Vector3(-8, -4, room.Spots["Door"].MapCoordinate.Pos.z), Character("char-larry").GetPosition());
            Assert.True(condition("ScreenIsCurrentScreenCondition", "'screen':" + Ref("screen-bar")) && element("ScreenIsCurrentScreenElement", "'screen':" + Ref("screen-bar")));

            // Changes to the street at BarDoor and runs its FromBar enter action, with fade-out
            // switched off.
            Run(Cmd("ChangeScreenCommand", "'screenChangeInfo':{'screenRef':" + Ref("screen-street") + ",'positionName':'BarDoor','actionName':'FromBar'},'fadeOutOnScreenChange':false"));
            Assert.True(Engine.RunUntil(() => logs.Contains("entered Street FromBar"), 300));

            // Naming an enter action replaces the menu enter action, so it never logs for the
            // street.
            Assert.DoesNotContain("menu enter Street", logs);
            Assert.True(condition("ScreenWasVisitedCondition", "'Screen':" + Ref("screen-bar") + ",'isTrue':true") && element("ScreenWasVisitedElement", "'Screen':" + Ref("screen-bar")));
            Assert.True(condition("ScreenWasVisitedCondition", "'Screen':" + Ref("screen-street") + ",'isTrue':false"));
            Assert.False(condition("ScreenIsCurrentScreenCondition", "'screen':" + Ref("screen-bar")));
            // BarDoor is at (0,-4) and faces Back. The bartender belongs to the bar and is not
            // spawned on the street.
            Assert.Equal(new Vector2(0, -4), (Vector2)Character("char-larry").GetPosition());
            Assert.Equal(AgentAlignmentEnum.Back, Character("char-larry").GetAlignment());
            Assert.Null(Character("char-bartender"));
            NoErrors();
        }

        [Fact]
        public void MapCommandsApplyToTheCurrentScreenAtOnceAndToOthersOnEntryAndTheScreenStateComesBackFromTheSavegame()
        {
            ScreenSystem screens = Sys<ScreenSystem>();
            SavegameSystem savegames = Sys<SavegameSystem>();
            LarryInTheBar();
            // Walkmap and bounds target the current bar screen and switch at once. The tintmap
            // targets the street and is only stored.
            Run(Cmd("SetWalkmapCommand", "'targetWalkmap':{'screenRef':" + Ref("screen-bar") + ",'walkmapName':'Crowded'}") + "," +
                Cmd("SetScreenBoundsCommand", "'targetScreenBounds':{'screenRef':" + Ref("screen-bar") + ",'boundsName':'Zoomed'}") + "," +
                Cmd("SetTintmapCommand", "'targetTintmap':{'screenRef':" + Ref("screen-street") + ",'tintmapName':'Dark'}"));
            Assert.Same(room.Crowded, Get(Sys<PathfindingSystem>(), "currentMap"));
            Assert.Same(room.Zoomed, Sys<LarryCameraSystem>().GetScreenBoundComponent());
            // The bar keeps its own tintmap, because the Dark selection is for another screen.
            Assert.Same(room.Tint, TintmapController.Instance.Tintmap);
            screens.SetBackgroundMusic(DbRef("screen-street"), DbRef("music-bar"));
            screens.SetScreenName(DbRef("screen-street"), DbRef("text-screen-bar"));
            // Music and name for the street are changed before the save, so slot 1 holds them.
            savegames.WriteSavegame(1);

            // ShowScreenCommand changes screens without moving Larry. room now refers to the
            // street's Room, so room.Dark here is the street's.
            Entering(() => Run(Cmd("ShowScreenCommand", "'screenShowInfo':{'screenRef':" + Ref("screen-street") + ",'actionName':'FromBar'}")));
            Assert.Same(room.Dark, TintmapController.Instance.Tintmap);
            // The street keeps its first walkmap, because the Crowded selection was for the bar
            // only.
            Assert.Same(room.Map, Get(Sys<PathfindingSystem>(), "currentMap"));
            Assert.Contains("entered Street FromBar", logs);
            Assert.Null(Character("char-larry"));
            savegames.UnloadSavegameData();
            // After unloading, the street's music is back to music-street, and the load below must
            // bring music-bar back.
            Assert.Equal("music-street", screens.GetBackgroundMusic(DbRef("screen-street")).KeyId);

            savegames.LoadSavegame(1);
            Assert.Equal("music-bar", screens.GetBackgroundMusic(DbRef("screen-street")).KeyId);
            Assert.Equal("text-screen-bar", screens.GetScreenName(DbRef("screen-street")).KeyId);
            // Goes back to the screen stored in the savegame, the bar, with its Crowded walkmap
            // and Zoomed bounds restored.
            Entering(() => Run(Cmd("LoadScreenFromSavegameCommand")));
            Assert.True(screens.IsCurrentScreen(DbRef("screen-bar")));
            Assert.Same(room.Crowded, Get(Sys<PathfindingSystem>(), "currentMap"));
            Assert.Same(room.Zoomed, Sys<LarryCameraSystem>().GetScreenBoundComponent());
            Assert.NotNull(Character("char-larry"));
            NoErrors();
        }
    }

    public class GameWorldCharacterTests : GameWorldTest
    {
        [Fact]
        public void CharactersOfTheEnteredScreenSpawnWalkAtTheirFacingsSpeedTimesTheScaleAndKeepTheirPlaceAndScreen()
        {
            List<string> mains = new List<string>(), moves = new List<string>();
            // Records each main character change as its id plus the spawned object's name, or
            // "absent" when that character has no object on the current screen.
            Characters.CurrentCharacterChangedEvent += (r, c) => mains.Add((r == null ? "none" : r.KeyId) + " " + (c == null ? "absent" : c.name));
            Characters.CharacterScreenChangedEvent += (c, s) => moves.Add(c.KeyId + " to " + s.KeyId);
            // Only Larry's outfit walks at 20 units a second facing right, and only for this test.
            art(CBDatabaseManager.GetDatabase<CharacterOutfitDatabase>().GetEntry("outfit-larry"), "speedRight", 20f);
            CharacterComponent larry = LarryInTheBar();
            Assert.Equal("Bartender", Character("char-bartender").name);
            Assert.Equal(new Vector2(6, -3), (Vector2)Character("char-bartender").GetPosition());
            // The first event fires when the main character is set before any screen is loaded, so
            // no object exists yet.
            Assert.Equal(new[] { "char-larry absent", "char-larry Larry" }, mains);

            Waypoint stool = Placed<Waypoint>("Stool", 4, -4, ("alignment", AgentAlignmentEnum.Front));
            // With wait true, the action stays active until Larry reaches the stool, and only then
            // logs.
            CBAction walk = Run(Cmd("SendCharacterToWaypointCommand", Who("char-larry") + ",'waypoint':{'exposedName':'stool'},'wait':true") + "," + log("at the stool"), ("stool", stool));
            // The start x is read after Run's two frames. Half a second at 20 units a second and
            // scale 0.75 covers 7.5 units, checked to one decimal.
            float from = larry.GetPosition().x;
            Engine.RunFor(0.5f);
            // 20 units a second facing right, at the scalemap's 75 percent at y -4
            Assert.Equal(7.5f, larry.GetPosition().x - from, 1);
            Assert.Equal(AgentAlignmentEnum.Right, larry.GetAlignment());
            Assert.Equal("walk-right", Shown(larry));
            // Outside any ground area, the bar's steps use StepWood.
            Assert.True(Sounding("StepWood"));
            Assert.True(Engine.RunUntil(() => !walk.IsActive(), 300));
            // On arrival Larry stands exactly on the stool at (4,-4) and takes its Front facing.
            Assert.Equal(new Vector2(4, -4), (Vector2)larry.GetPosition());
            Assert.Equal(AgentAlignmentEnum.Front, larry.GetAlignment());

            Run(Cmd("SendCharacterToWaypointCommand", Who("char-larry") + ",'waypoint':{'exposedName':'door'}") + "," + Cmd("WaitUntilCharacterStopsCommand", Who("char-larry")) + "," + log("stopped"), ("door", room.Spots["Door"]));
            // Stopping after 0.3 s leaves Larry between the stool and the door. The
            // WaitUntilCharacterStops statement then lets "stopped" log.
            Engine.RunFor(0.3f);
            Run(Cmd("StopCharacterCommand", Who("char-larry")));
            Assert.True(Engine.RunUntil(() => logs.Contains("stopped"), 5));
            Vector2 stoppedAt = larry.GetPosition();
            Assert.InRange(stoppedAt.x, -7f, 3.5f);
            // Reloading the same screen keeps where Larry stopped and the Left facing he had while
            // walking back toward the door.
            Enter("screen-bar");
            Assert.Equal(stoppedAt, (Vector2)Character("char-larry").GetPosition());
            Assert.Equal(AgentAlignmentEnum.Left, Character("char-larry").GetAlignment());

            // Larry jumps to the Counter at (6,-3). The bartender is placed on the street at
            // BarDoor, and the bartender becomes the main character.
            Run(Cmd("SetCharacterToWaypointCommand", Who("char-larry") + ",'waypoint':{'exposedName':'counter'}") + "," +
                Cmd("SetCharacterToScreenCommand", Who("char-bartender") + ",'targetPosition':{'screenRef':" + Ref("screen-street") + ",'positionName':'BarDoor'}") + "," +
                Cmd("SetMainCharacterCommand", Who("char-bartender")), ("counter", room.Spots["Counter"]));
            Assert.Equal(new Vector2(6, -3), (Vector2)Character("char-larry").GetPosition());
            Engine.RunFrame();
            // One frame later the bartender no longer exists on this screen, and one screen-change
            // event was recorded for him.
            Assert.Null(Character("char-bartender"));
            Assert.Equal(new[] { "char-bartender to screen-street" }, moves);
            Assert.True(Asset<CBCondition>("CharacterOnScreenCondition", "{" + Who("char-bartender") + ",'screen':" + Ref("screen-street") + "}").GetValue());
            Assert.False(Asset<ZalveTec.Expressions.CBBoolElement>("CharacterOnScreenElement", "{" + Who("char-bartender") + ",'screen':" + Ref("screen-bar") + "}").GetValue());
            // The bartender is main but absent here, because he is now on the street.
            Assert.Equal("char-bartender absent", mains.Last());

            // Follows the main character to his screen. There he is current and stands at BarDoor,
            // (0,-4).
            Entering(() => Run(Cmd("ShowScreenOfCharacterCommand", Who("char-bartender") + ",'fadeOutOnScreenChange':false")));
            Assert.True(Sys<ScreenSystem>().IsCurrentScreen(DbRef("screen-street")));
            Assert.Same(Character("char-bartender"), Characters.CurrentCharacter);
            Assert.Equal(new Vector2(0, -4), (Vector2)Characters.CurrentCharacter.GetPosition());
            NoErrors();
        }
    }

    public class GameWorldCharacterCommandTests : GameWorldTest
    {
        private static string larry => Who("char-larry");
        /// <summary>
        /// Builds a reference scoped to Larry's outfit. emotion and animation map to their own
        /// keys, and any other field name, including stanceReference, maps to Stance.
        /// </summary>
        private static string outfit(string field, string id) => "'" + field + "':{'Outfit':" + Ref("outfit-larry") + ",'" + (field == "emotion" ? "Emotion" : field == "animation" ? "Animation" : "Stance") + "':{'Identifier':'" + id + "'}}";

        [Fact]
        public void CharacterCommandsTurnMoodHideScaleParentAnimateSeatAndDressTheCharacterAndWaitForIt()
        {
            CharacterComponent character = LarryInTheBar();
            // Used to ask the character system whether the Spine wave is playing.
            CharacterOutfitAnimationReference wave = new CharacterOutfitAnimationReference { Outfit = DbRef("outfit-larry"), Animation = new CharacterAnimationReference { Identifier = "wave" } };
            // Larry arrives facing Right, the Door spot's facing.
            Assert.Equal("wait-right", Shown(character));
            Run(Cmd("AlignCharacterCommand", larry + ",'alignment':'Front'") + "," + Cmd("SetCharacterEmotionCommand", larry + "," + outfit("emotion", "happy")));
            Assert.Equal("wait-front-happy", Shown(character));
            Run(Cmd("ClearCharacterEmotionCommand", larry));
            Assert.Equal("wait-front", Shown(character));
            // The tap at x -12 is to the left of Larry at x -8, so he turns Left.
            Run(Cmd("AlignCharacterToPointCommand", larry + ",'point':{'exposedName':'tap'}"), ("tap", Placed<Transform>("Tap", -12, -3)));
            Assert.Equal(AgentAlignmentEnum.Left, character.GetAlignment());

            Run(Cmd("SetCharacterVisibilityCommand", larry + ",'visibility':'Hide'"));
            // Hiding disables every renderer, including those on inactive children.
            Assert.All(character.GetComponentsInChildren<Renderer>(true), r => Assert.False(r.enabled));
            Run(Cmd("SetCharacterVisibilityCommand", larry + ",'visibility':'Show'"));
            Assert.True(character.GetComponentInChildren<SpriteRenderer>().enabled);
            // A custom value of 80 overrides the scalemap, so the scaled part reads 0.8.
            Run(Cmd("FreezeCharacterScaleCommand", larry + ",'useScalemapValue':false,'customValue':80"));
            Transform scaled = character.GetComponentInChildren<ScalemapComponent>().transform;
            Assert.Equal(0.8f, scaled.localScale.y, 3);
            Run(Cmd("UnfreezeCharacterScaleCommand", larry));
            // Unfreezing returns to the scalemap's 0.75 at Larry's y of -4.
            Assert.Equal(0.75f, scaled.localScale.y, 3);
            Transform stool = Placed<Transform>("Stool", 2, -3);
            Run(Cmd("ParentCharacterToCommand", larry + ",'target':{'exposedName':'stool'}"), ("stool", stool));
            Assert.Same(stool, character.transform.parent);

            // wait true keeps the action active while the 0.5 s wave plays.
            CBAction waving = Run(Cmd("PlayCharacterAnimationCommand", larry + "," + outfit("animation", "wave") + ",'wait':true") + "," + log("waved"));
            Engine.RunFor(0.3f);
            Assert.True(waving.IsActive() && Characters.IsCharacterAnimationPlaying(LarryId, wave));
            Assert.True(Engine.RunUntil(() => !waving.IsActive(), 30));
            Assert.False(Characters.IsCharacterAnimationPlaying(LarryId, wave));
            // The infinite wave keeps the wait statement from finishing by 0.3 s, so "waved again"
            // has not logged yet, but the action does end within the limit of 30.
            CBAction again = Run(Cmd("PlayCharacterAnimationCommand", larry + "," + outfit("animation", "wave") + ",'runInfinitely':true") + "," +
                Cmd("WaitUntilCharacterAnimationIsFinishedCommand", larry + "," + outfit("animation", "wave")) + "," + log("waved again") + "," + Cmd("StopCharacterAnimationCommand", larry + "," + outfit("animation", "wave")));
            Engine.RunFor(0.3f);
            Assert.DoesNotContain("waved again", logs);
            Assert.True(Engine.RunUntil(() => !again.IsActive(), 30));

            // The transition plays sit-down and then rests on Sitting's front wait sheet,
            // sit-wait.
            Run(Cmd("SwitchCharacterStanceCommand", larry + "," + outfit("stance", "sit") + ",'wait':true") + "," + Cmd("WaitUntilCharacterStanceIsFinishedCommand", larry + "," + outfit("stanceReference", "sit")) + "," + log("seated"));
            Assert.Contains("seated", logs);
            Assert.Equal("sit-wait", Shown(character));
            Sys<VoiceOverSystem>().StartCharacterVoiceOver(LarryId, DbRef("vo-hello"), false);
            // The wait command holds the action while Larry's voice-over plays.
            CBAction speaking = Run(Cmd("WaitUntilCharacterStopsSpeakingCommand", larry) + "," + log("silent"));
            Assert.True(speaking.IsActive());
            Assert.True(Engine.RunUntil(() => !speaking.IsActive(), 120));

            Run(Cmd("SetCharacterOutfitCommand", larry + ",'outfit':" + Ref("outfit-bartender")));
            Assert.StartsWith("Bartender outfit", character.GetComponentInChildren<CharacterOutfit>().name);
            // Reloading the screen keeps the bartender outfit on Larry.
            Enter("screen-bar");
            Assert.StartsWith("Bartender outfit", Character("char-larry").GetComponentInChildren<CharacterOutfit>().name);
            NoErrors();
        }
    }

    public class GameWorldAnimationTests : GameWorldTest
    {
        [Fact]
        public void AnimationsFollowTheFacingOrTheNearestOneTheVoiceIdleTimeAndStanceAndTheHotspotColliderFitsThem()
        {
            CharacterComponent larry = LarryInTheBar();
            List<string> started = new List<string>();
            larry.GetComponent<CharacterAnimationController>().CharacterAnimationStartedEvent += a => started.Add(a.Identifier);
            Assert.Equal("wait-right", Shown(larry));
            Characters.SetCharacterAlignment(LarryId, AgentAlignmentEnum.Left);
            // Standing has no Left facing, and the shown sheet is the front one.
            Assert.Equal("wait-front", Shown(larry));

            Sys<VoiceOverSystem>().StartCharacterVoiceOver(LarryId, DbRef("vo-hello"), false);
            Engine.RunFrame();
            // Voice-over switches to the talk sheet of the current facing and starts lip sync,
            // which logs a line naming the character.
            Assert.Equal("talk-front", Shown(larry));
            Assert.Contains(logs, l => l.StartsWith("Start LipSync [Character: Larry"));
            Sys<VoiceOverSystem>().StopCharacterVoiceOver(LarryId);
            Engine.RunFor(0.2f);
            // 0.2 s after the stop, the wait sheet is back and lip sync has logged its end.
            Assert.Equal("wait-front", Shown(larry));
            Assert.Contains(logs, l => l.StartsWith("End LipSync [Character: Larry"));

            Characters.SetCharacterAlignment(LarryId, AgentAlignmentEnum.Front);
            started.Clear();
            // The front idle has frequency 1 and starts within 1.1 s of standing still.
            Engine.RunFor(1.1f);
            Assert.Contains("idle-front", started);
            CharacterOutfitStanceReference sit = new CharacterOutfitStanceReference { Outfit = DbRef("outfit-larry"), Stance = new CharacterStanceReference { Identifier = "sit" } };
            Characters.StartCharacterStanceTransition(LarryId, sit);
            // Starting the stand-to-sit transition plays sit-down first.
            Assert.Equal("sit-down", started.Last());
            Characters.StopCharacterStanceTransition(LarryId, sit);
            Assert.Equal("sit-wait", Shown(larry));

            // The bartender stands at y -3, where the scale is 0.6875. A 1 by 2 unit sprite there
            // gives a collider of 0.6875 by 1.375, raised by half its height because the pivot is
            // at the feet.
            BoxCollider2D bartender = Character("char-bartender").GetComponentInChildren<BoxCollider2D>();
            Assert.True(bartender.enabled);
            Near(new Vector2(0.6875f, 1.375f), bartender.size);
            Near(new Vector2(0f, 0.6875f), bartender.offset);
            // The main character's hotspot collider is disabled, so Larry himself cannot be
            // hovered.
            Assert.False(larry.GetComponentInChildren<BoxCollider2D>().enabled);
            NoErrors();
        }
    }

    public class GameWorldAreaTests : GameWorldTest
    {
        /// <summary>A 4 by 4 area around the point on the character-area layer, with its collider.</summary>
        private static T area<T>(string name, float x, float y, params (string field, object value)[] fields) where T : ACharacterAreaComponent
        {
            // Layer 10, the character-area layer. The 4 by 4 square around (-4,-4) spans x -6 to
            // -2 and y -6 to -2.
            GameObject go = Obj(name, x, y);
            go.layer = 10;
            With<PolygonCollider2D>(go).points = new[] { new Vector2(-2, -2), new Vector2(2, -2), new Vector2(2, 2), new Vector2(-2, 2) };
            T component = With<T>(go, fields);
            // The collider forwards crossings to the area component it links.
            With<CharacterAreaCollider>(go, ("actionArea", component));
            go.SetActive(true);
            return component;
        }

        private static CBActionLink link(string message)
        {
            // Wraps a one-statement action that logs the message, so area crossings show up in
            // logs.
            CBActionLink link = new CBActionLink();
            Set(link, "linkedAction", Action("[" + log(message) + "]"));
            return link;
        }

        [Fact]
        public void AreasTellEnterAndExitOnEveryCrossingRunTheActionsOfTheirCharacterAndSwitchTheFootstepsGround()
        {
            CharacterComponent larry = LarryInTheBar();
            // Three areas share one square: the rug sets pavement ground, the trapdoor runs
            // Larry's actions, and the third runs the bartender's.
            area<CharacterGroundAreaComponent>("Rug", -4, -4, ("groundTypeRef", DbRef("ground-pavement")));
            area<CharacterActionAreaComponent>("Trapdoor", -4, -4, ("characterRef", LarryId), ("enterAction", link("larry on the trapdoor")), ("exitAction", link("larry off the trapdoor")));
            area<CharacterActionAreaComponent>("Bartender's spot", -4, -4, ("characterRef", DbRef("char-bartender")), ("enterAction", link("bartender in place")), ("exitAction", link("bartender away")));
            // -5.5 and -2.5 are both inside the square and 2 is outside, so walking from the first
            // to the second never leaves the areas.
            Waypoint onTheRug = Placed<Waypoint>("On the rug", -5.5f, -4), pastTheRug = Placed<Waypoint>("Past the rug", -2.5f, -4), bySide = Placed<Waypoint>("By the side", 2, -4);
            // Reads the private ground reference that picks the footstep clip.
            string ground() => ((CBDatabaseRef)Get(larry, "currentGroundReference")).KeyId;

            Characters.SetCharacterToWaypoint(LarryId, onTheRug);
            // A teleport onto the rug counts as an enter within three frames.
            Engine.RunFrames(3);
            Assert.Equal("ground-pavement", ground());
            Characters.SendCharacterToWaypoint(LarryId, pastTheRug);
            // Walking inside the rug plays pavement steps and not wood.
            Engine.RunFor(0.3f);
            Assert.True(Sounding("StepPavement"));
            Assert.False(Sounding("StepWood"));

            Characters.SetCharacterToWaypoint(LarryId, bySide);
            Engine.RunFrames(3);
            Assert.Equal("ground-wood", ground());
            // Moving out and back in gives an exit and then a second enter.
            Characters.SetCharacterToWaypoint(LarryId, onTheRug);
            Engine.RunFrames(3);

            // Only Larry moves, so the bartender's area never fires. The trapdoor logs come in
            // order: on, off, on.
            Assert.Equal(new[] { "larry on the trapdoor", "larry off the trapdoor", "larry on the trapdoor" }, logs.Where(l => l.Contains("trapdoor") || l.StartsWith("bartender")).ToArray());
            Assert.Equal("ground-pavement", ground());
            NoErrors();
        }
    }

    public class GameWorldHotspotTests : GameWorldTest
    {
        [Fact]
        public void TheHotspotUnderTheCursorIsSelectedUntilTheCursorLeavesACutsceneRunsOrInputStopsAndAnInactiveOneIsNotHit()
        {
            LarryInTheBar();
            HotspotSystem hotspots = Sys<HotspotSystem>();
            List<string> events = new List<string>();
            hotspots.HotspotSelectedEvent += h => events.Add(h.name);
            hotspots.HotspotDeselectedEvent += () => events.Add("none");
            HotspotComponent door = DoorHotspot();
            // Snaps the camera to the full screen bounds at once, so the lens mapping in Point
            // matches the view.
            Sys<LarryCameraSystem>().ApplyFocus(room.Bounds.GetBounds(), 0f, Easing.Type.Linear);

            Point(-10, -2);
            Assert.Same(door, hotspots.GetHotspot());
            // (6,-2.5) lies over the bartender at (6,-3), which selects his hotspot; (0,-6) is
            // over nothing.
            Point(6, -2.5f);
            Point(0, -6);
            Assert.Equal(new[] { "Back door", "none", "Bartender hotspot", "none" }, events);
            Assert.Null(hotspots.GetHotspot());

            Point(-10, -2);
            // A running cutscene deselects. When it ends, the door is selected again because the
            // cursor never moved.
            CBAction cutscene = Run(Cutscene(0.2f));
            Assert.Null(hotspots.GetHotspot());
            Assert.True(Engine.RunUntil(() => !cutscene.IsActive(), 30));
            Engine.RunFrames(2);
            Assert.Same(door, hotspots.GetHotspot());
            // Disabling input also deselects.
            Sys<GlobalStateSystem>().DisableInput();
            Engine.RunFrames(2);
            Assert.Null(hotspots.GetHotspot());
            Sys<GlobalStateSystem>().EnableInput();
            // With its variable false the door turns inactive and its collider is disabled, so it
            // cannot be hit even under the cursor.
            Sys<ZalveTec.Variables.VariableSystem>().Set(Asset<ZalveTec.Variables.CBBoolVariableData>(Q(DoorOpen)), false);
            Engine.RunFrames(2);
            Assert.False(door.GetComponent<PolygonCollider2D>().enabled);
            Assert.Null(hotspots.GetHotspot());
            Assert.Equal(new[] { "Back door", "none", "Bartender hotspot", "none", "Back door", "none", "Back door", "none" }, events);
            NoErrors();
        }

        [Fact]
        public void AHotspotQuickInteractsWithItsInteractActionUnlessItHasItsOwnAndAnItemsOwnActionWinsOverTheAnyItemAction()
        {
            Waypoint step = Placed<Waypoint>("Step", -10, -3);
            CBAction open = Action("[]"), kick = Action("[]"), look = Action("[]"), unlock = Action("[]"), anything = Action("[]");
            // negateExpression flips the door's open check, so the door is inactive while DoorOpen
            // holds true. Dropping the key is immediate, and any other item uses the any-item
            // action.
            HotspotComponent door = DoorHotspot(",'negateExpression':true,'useAnyItemDropped':true,'onItemDrop':{'list':[{'item':" + Ref("item-key") + ",'isImmediate':true}]}");
            Set(door, "walkToPoint", step);
            Set(door, "onInteract", new HotspotActionRef(open, false));
            Set(door, "onAnyItemDropped", new HotspotActionRef(anything, false));
            // The key's item action is set on the first onItemDrop entry after the JSON has
            // created it.
            Set(((ReorderableList<HotspotItemActionRef>)Get(door, "onItemDrop"))[0], "linkedAction", unlock);

            Assert.False(door.IsActive);
            // The door has no quick action of its own, so quick interact uses its interact action.
            Assert.Same(open, door.OnQuickInteract.LinkedAction);
            // With no look-at point, the door reports its walk-to point, the step at (-10,-3).
            Assert.Equal(new Vector3(-10, -3), door.GetLookAtPosition());
            Assert.True(door.OnItemDropped(DbRef("item-key"), out HotspotActionRef dropped) && dropped.LinkedAction == unlock && dropped.IsImmediate);
            Assert.True(door.OnItemDropped(DbRef("item-phone"), out dropped) && dropped.LinkedAction == anything);
            Set(door, "useAnyItemDropped", false);
            // Without useAnyItemDropped, an item with no action of its own is refused.
            Assert.False(door.OnItemDropped(DbRef("item-phone"), out dropped));

            // The window's own quick action wins over its interact action and is immediate, and
            // its look-at point at y 4 is used.
            HotspotComponent window = Placed<HotspotComponent>("Window", 0, 0, ("onInteract", new HotspotActionRef(open, false)), ("onQuickInteract", kick), ("lookAtPoint", Placed<LookAtPoint>("Sky", 0, 4)));
            Assert.True(window.IsActive);
            Assert.Same(kick, window.OnQuickInteract.LinkedAction);
            Assert.True(window.OnQuickInteract.IsImmediate);
            Assert.Equal(4f, window.GetLookAtPosition().y);
        }
    }

    public class GameWorldCursorTests : GameWorldTest
    {
        private static RectTransform ui(string name, Transform parent, bool active = true)
        {
            // Sets the active flag before adding the RectTransform, so the item branch starts
            // hidden.
            GameObject go = new GameObject(name);
            go.SetActive(active);
            RectTransform rect = go.AddComponent<RectTransform>();
            rect.SetParent(parent, false);
            return rect;
        }

        [Fact]
        public void TheCursorFollowsTheMouseShowsItsDatabaseSpritesTheHotspotsCursorAndTheEquippedItemAndHidesInCutscenes()
        {
            LarryInTheBar();
            CursorSystem cursors = Sys<CursorSystem>();
            List<string> visibility = new List<string>();
            cursors.VisibilityStateChangedEvent += v => visibility.Add(v.ToString());
            GameObject hud = Obj("HUD");
            Canvas canvas = With<Canvas>(hud);
            RectTransform pointer = ui("Cursor", hud.transform), icon = ui("Icon", pointer), context = ui("Context", pointer), contextIcon = ui("Context icon", context),
                item = ui("Item", pointer, false), itemIcon = ui("Item icon", item);
            ZalveTec.Larry.Cursor cursor = With<ZalveTec.Larry.Cursor>(pointer.gameObject, ("cursorTransform", pointer), ("cursorIconTransform", icon), ("cursorIconImage", icon.gameObject.AddComponent<UnityEngine.UI.Image>()),
                ("contextContentTransform", context), ("contextIconTransform", contextIcon), ("contextIconImage", contextIcon.gameObject.AddComponent<UnityEngine.UI.Image>()), ("itemContentTransform", item), ("itemTransform", itemIcon),
                ("itemIconImage", itemIcon.gameObject.AddComponent<UnityEngine.UI.Image>()), ("itemBackgroundImage", item.gameObject.AddComponent<UnityEngine.UI.Image>()), ("fadeoutDuration", 0.2f), ("fadeinDuration", 0.2f));
            With<CursorView>(hud, ("canvas", canvas), ("canvasTransform", hud.transform), ("cursor", cursor), ("cursorTransform", pointer), ("fadeinDuration", 0.2f), ("fadeoutDuration", 0.2f));
            hud.SetActive(true);
            // 0.5 s covers the cursor view's 0.2 s fade-in.
            Engine.RunFor(0.5f);
            Sprite shown(RectTransform image) => image.GetComponent<UnityEngine.UI.Image>().overrideSprite;
            Assert.Equal("CursorDefault", shown(icon).name);
            Assert.Equal("CursorDefaultContext", shown(contextIcon).name);
            Assert.Equal(Vector3.one, pointer.localScale);

            Input.QueueEvent("mouse 100 100");
            Engine.RunFrame();
            // The first move sets a baseline. Moving from (100,100) to (300,150) must shift the
            // pointer by (200,50).
            Vector3 at = pointer.position;
            Input.QueueEvent("mouse 300 150");
            Engine.RunFrame();
            Assert.Equal(new Vector3(300, 150), cursors.GetPosition());
            Near(new Vector3(200, 50), pointer.position - at);

            DoorHotspot();
            Point(-10, -2);
            Engine.RunFor(0.1f);
            // 0.1 s into the swap to the hotspot's cursor, the icon is mid-scale. By 0.5 s it
            // shows the wait sprite.
            Assert.InRange(icon.localScale.x, 0.1f, 0.9f);
            Engine.RunFor(0.4f);
            Assert.Equal("CursorWait", shown(icon).name);
            Assert.Equal(new Vector2(0.5f, 0.5f), pointer.pivot);

            // Equipping an item shows the item branch, hides the context branch and enlarges the
            // item icon to 1.2.
            Sys<InventorySystem>().SetEquippedItem(DbRef("item-key"));
            Engine.RunFor(0.5f);
            Assert.Equal("KeyIcon", shown(itemIcon).name);
            Assert.True(item.gameObject.activeSelf && !context.gameObject.activeSelf);
            Assert.Equal(1.2f, itemIcon.localScale.x, 3);

            // ResetCursorCommand returns to the default, which the command before it changed to
            // cursor-wait. Hiding then shrinks the pointer to zero.
            Run(Cmd("SetCursorCommand", "'cursor':" + Ref("cursor-wait")) + "," + Cmd("ChangeDefaultCursorCommand", "'cursor':" + Ref("cursor-wait")) + "," + Cmd("ResetCursorCommand") + "," + Cmd("SetCursorVisibilityStateCommand", "'visibilityState':'Hide'"));
            Assert.Equal("cursor-wait", cursors.GetCursor().KeyId);
            Engine.RunFor(0.5f);
            Assert.Equal(Vector3.zero, pointer.localScale);
            // Showing again and then running a zero-length cutscene adds a Hide and a Show of its
            // own.
            Run(Cmd("SetCursorVisibilityStateCommand", "'visibilityState':'Show'") + "," + Cutscene(0f));
            Assert.Equal(new[] { "Hide", "Show", "Hide", "Show" }, visibility);
            NoErrors();
        }
    }

    public class GameWorldSnoopTests : GameWorldTest
    {
        [Fact]
        public void HoldingSpaceGrowsAndPulsesTheMarkersOfActiveHotspotsAndTheyShrinkOnReleaseInCutscenesOutOfPlayAndOnAScreenChange()
        {
            CharacterComponent larry = LarryInTheBar();
            SnoopSystem snoops = Sys<SnoopSystem>();
            HotspotComponent door = DoorHotspot();
            // The marker for the door hotspot sits just above it at (-10,-1), using the
            // bartender's snoop type.
            SnoopPosition doorSnoop = Placed<SnoopPosition>("Door snoop", -10, -1, ("hotspotComponent", door), ("snoopType", DbRef("snoop-bartender")));
            Transform doorMarker = doorSnoop.GetComponentInChildren<SnoopComponent>().transform, bartenderMarker = Character("char-bartender").GetComponentInChildren<SnoopComponent>().transform,
                larryMarker = larry.GetComponentInChildren<SnoopComponent>().transform;
            Engine.RunFrame();
            Assert.Equal(Vector3.zero, doorMarker.localScale);
            // The snoop position is scaled by the lens size over 27, which is 4.5 / 27, about
            // 0.1667.
            Assert.Equal(room.Lens.orthographicSize / 27f, doorSnoop.transform.localScale.x, 4);

            // Holding Space shows the snoops. After 0.25 s, 30 frames of sampling find the marker
            // pulsing between about 1 and 1.09.
            Input.QueueEvent("down Space");
            Engine.RunFor(0.25f);
            Assert.Equal(VisibilityStateEnum.Show, snoops.GetSnoopState());
            float smallest = 2f, largest = 0f;
            for (int i = 0; i < 30; i++)
            {
                Engine.RunFrame();
                smallest = Mathf.Min(smallest, doorMarker.localScale.x);
                largest = Mathf.Max(largest, doorMarker.localScale.x);
            }
            Assert.InRange(smallest, 0.99f, 1.02f);
            Assert.InRange(largest, 1.08f, 1.1f);
            Assert.True(bartenderMarker.localScale.x >= 0.99f);
            // The main character's marker stays hidden while the others show.
            Assert.Equal(Vector3.zero, larryMarker.localScale);

            Sys<ZalveTec.Variables.VariableSystem>().Set(Asset<ZalveTec.Variables.CBBoolVariableData>(Q(DoorOpen)), false);
            Engine.RunFor(0.25f);
            // Closing the door hides its marker, while the bartender's stays.
            Assert.Equal(Vector3.zero, doorMarker.localScale);
            Assert.True(bartenderMarker.localScale.x >= 0.99f);
            CBAction cutscene = Run(Cutscene(0.3f));
            Engine.RunFor(0.25f);
            // A 0.3 s cutscene hides markers while it runs, and they return after it ends.
            Assert.Equal(Vector3.zero, bartenderMarker.localScale);
            Engine.RunFor(0.3f);
            Assert.True(bartenderMarker.localScale.x >= 0.99f);
            CharacterComponent bartender = Character("char-bartender");
            HotspotComponent bartenderHotspot = bartender.GetHotspotComponent();
            // A character without a hotspot loses its marker until the hotspot is restored.
            bartender.SetHotspot(null);
            Engine.RunFor(0.25f);
            Assert.Equal(Vector3.zero, bartenderMarker.localScale);
            bartender.SetHotspot(bartenderHotspot);
            Engine.RunFor(0.25f);
            Assert.True(bartenderMarker.localScale.x >= 0.99f);
            Sys<GlobalStateSystem>().SetGameState(DbRef("state-ingame-menu"));
            // The in-game menu state hides snoops, and releasing Space later shrinks them too.
            Assert.Equal(VisibilityStateEnum.Hide, snoops.GetSnoopState());
            Sys<GlobalStateSystem>().SetGameState(DbRef("state-ingame"));
            Input.QueueEvent("up Space");
            Engine.RunFor(0.25f);
            Assert.Equal(Vector3.zero, bartenderMarker.localScale);

            Run(Cmd("FadeSnoopsCommand", "'state':'Show'"));
            Assert.Equal(VisibilityStateEnum.Show, snoops.GetSnoopState());
            Enter("screen-street");
            // Entering a screen hides snoops that FadeSnoopsCommand had shown. Show followed by
            // Hide ends hidden.
            Assert.Equal(VisibilityStateEnum.Hide, snoops.GetSnoopState());
            Run(Cmd("FadeSnoopsCommand", "'state':'Show'") + "," + Cmd("FadeSnoopsCommand", "'state':'Hide'"));
            Assert.Equal(VisibilityStateEnum.Hide, snoops.GetSnoopState());
            NoErrors();
        }
    }

    public class GameWorldDepthTests : GameWorldTest
    {
        [Fact]
        public void CharactersAndPropsAreSortedTintedAndScaledByWhereTheyStand()
        {
            CharacterComponent larry = LarryInTheBar();
            SpriteRenderer body = larry.GetComponentInChildren<SpriteRenderer>();
            Transform scaled = larry.GetComponentInChildren<ScalemapComponent>().transform;
            // At the door (y -4), sort order 50, no tint because x -8 is off the lamplight quad,
            // and scale 0.75.
            Assert.Equal(50, body.sortingOrder);
            Near(Vector4.one, Tint(body));
            Assert.Equal(0.75f, scaled.localScale.x, 3);

            // At (4,-6) Larry is on the quad: order 75, tint (1, 0.75, 0.5) and scale 0.875.
            Characters.SetCharacterToWaypoint(LarryId, Placed<Waypoint>("By the lamp", 4, -6));
            Engine.RunFrame();
            Assert.Equal(75, body.sortingOrder);
            Near(new Vector4(1f, 0.75f, 0.5f, 1f), Tint(body));
            Assert.Equal(0.875f, scaled.localScale.x, 3);

            GameObject stack = Obj("Crates", 0, -2);
            SpriteRenderer lower = Obj("Lower crate", 0, 0, stack.transform).AddComponent<SpriteRenderer>(), upper = Obj("Upper crate", 0, 1, stack.transform).AddComponent<SpriteRenderer>();
            lower.gameObject.SetActive(true);
            upper.gameObject.SetActive(true);
            // Both crates share the order their parent's y of -2 gives, 25, instead of each using
            // its own height.
            stack.AddComponent<PreviewSortmapComponent>();
            stack.SetActive(true);
            MeshRenderer glass = Placed<MeshRendererTintmapComponent>("Glass", 6, -2).GetComponent<MeshRenderer>(), bottle = Placed<MeshRendererTintmapComponent>("Bottle", -6, -2).GetComponent<MeshRenderer>();
            // Instantiates each listed prefab as a child of the shelf, named with Unity's (Clone)
            // suffix and in list order.
            Transform shelf = Placed<PrefabInstantiater>("Shelf", 8, -1, ("prefabs", new List<GameObject> { Prefab<SpriteRenderer>("Jar").gameObject, Prefab<SpriteRenderer>("Pot").gameObject })).transform;
            Engine.RunFrame();
            Assert.Equal(new[] { 25, 25 }, new[] { lower.sortingOrder, upper.sortingOrder });
            Near(new Vector4(1f, 0.75f, 0.5f, 1f), Tint(glass));
            Near(Vector4.one, Tint(bottle));
            Assert.Equal(new[] { "Jar(Clone)", "Pot(Clone)" }, Enumerable.Range(0, shelf.childCount).Select(i => shelf.GetChild(i).name).ToArray());

            // Switching the bar to Dark, a 1-intensity black map, turns Larry's tint fully black.
            Run(Cmd("SetTintmapCommand", "'targetTintmap':{'screenRef':" + Ref("screen-bar") + ",'tintmapName':'Dark'}"));
            Near(new Vector4(0f, 0f, 0f, 1f), Tint(body));
            NoErrors();
        }
    }

    public class GameWorldCameraTests : GameWorldTest
    {
        private Bounds view()
        {
            // Fails the test if the camera reports no bounds.
            Assert.True(Sys<LarryCameraSystem>().GetComponent().GetCameraBounds(out Bounds bounds));
            return bounds;
        }

        [Fact]
        public void TheCameraEasesTowardsItsFocusTargetsFramedByItsConfigsInsideTheScreenAndTheParallaxLayersFollowIt()
        {
            LarryInTheBar();
            Assert.Same(room.Rig, Sys<LarryCameraSystem>().GetComponent());
            // Three seconds let the camera settle on Larry at the door.
            Engine.RunFor(3f);
            // Larry's 0.75 by 1.5 sprite at the door, raised by 1 and grown by 2 each way, widened to 16:9
            Near(new Vector3(-8f, -2.25f), view().center, 0.01f);
            // Height 1.5 plus 2 gives 3.5, centred at the sprite's middle, -3.25, plus 1, which is
            // -2.25. The width is forced to 16:9, about 6.22.
            Near(new Vector3(3.5f * 16f / 9f, 3.5f), view().size, 0.01f);
            // Parallax with camera x -8 and y -2.25: -8 × 0.5 = -4 and 5 + (-2.25 × -0.25) =
            // 5.5625.
            Near(new Vector3(-4f, 5f + 0.5625f), room.Hills.transform.localPosition, 0.01f);

            // Frames Larry and the bartender together with no offset, no expansion and free
            // aspect. Movement is capped at 2 units a second while zoom stays fast.
            Run(Cmd("SetCameraFocusTargetsCommand", "'targets':{'focusMainCharacter':true,'focusCharacterList':{'list':[{'characterRef':" + Ref("char-bartender") + "}]}}") + "," +
                Cmd("SetCameraFocusConfigCommand", "'config':{'focusOffset':{'x':0,'y':0},'focusExpand':{'x':0,'y':0}}") + "," + Cmd("SetCameraAspectRatioConfigCommand", "'config':{'forceAspectRatio':false}") + "," +
                Cmd("SetCameraMovementConfigCommand", "'config':{'smoothTime':0.01,'maxSpeed':2}") + "," + Cmd("SetCameraZoomConfigCommand", "'config':{'smoothTime':0.01,'maxSpeed':100}"));
            Vector3 from = view().center;
            Engine.RunFor(1f);
            // One second at a top speed of 2 moves the centre at most 2 units, with a small
            // margin.
            Assert.InRange((view().center - from).magnitude, 0.5f, 2.05f);
            Run(Cmd("SetCameraMovementConfigCommand", "'clearConfig':true"));
            Engine.RunFor(3f);
            // from Larry's feet at (-8.375, -4) to the top of the 0.6875 by 1.375 bartender at (6.34, -1.625), not widened: the width is cropped
            Near(new Vector3(-1.0176f, -2.8125f), view().center, 0.01f);
            // Vertically the box runs from -4 to -1.625, so it is 2.375 tall and centred at
            // -2.8125.
            Assert.Equal(2.375f, view().size.y, 2);

            // Clears every override and sets the post-effect profile by its path,
            // Settings/PostProcessProfile. The camera eases back to Larry's default framing.
            Run(Cmd("SetCameraZoomConfigCommand", "'clearConfig':true") + "," + Cmd("SetCameraAspectRatioConfigCommand", "'clearConfig':true") + "," +
                Cmd("SetCameraFocusConfigCommand", "'clearConfig':true") + "," + Cmd("SetCameraFocusTargetsCommand", "'clearTargets':true") + "," + Cmd("SetCameraPostEffectProfileCommand", "'profile':{'$ref':'Settings/PostProcessProfile'}"));
            Engine.RunFor(3f);
            Near(new Vector3(-8f, -2.25f), view().center, 0.01f);
            Assert.NotNull(room.Rig.GetComponent<PostProcessVolume>().sharedProfile);
            Run(Cmd("SetCameraPostEffectProfileCommand", "'clearConfig':true"));
            // Clearing the profile config leaves the volume with no shared profile.
            Assert.Null(room.Rig.GetComponent<PostProcessVolume>().sharedProfile);
            NoErrors();
        }

        [Fact]
        public void AFocusOverrideEasesTheCameraToItsBoundsInsideTheScreenAndHoldsItThereUntilItIsCleared()
        {
            LarryInTheBar();
            Engine.RunFor(3f);
            Vector3 start = view().center;
            // The stage is centred at (14,0) and is 16 by 9, which reaches past the screen's right
            // edge.
            LarryCameraFocusBounds stage = Placed<LarryCameraFocusBounds>("Stage", 0, 0, ("boundsCenter", new Vector3(14f, 0f)), ("boundsSize", new Vector3(16f, 9f)));
            CBAction focus = Run(Cmd("SetCameraFocusCommand", "'focusBounds':{'exposedName':'stage'},'duration':1,'easingType':'Linear','wait':true") + "," + log("focused"), ("stage", stage));
            Engine.RunFor(0.5f);
            Assert.True(focus.IsActive());
            // Halfway through a linear one-second ease, the view is near the midpoint between the
            // start and (8,0).
            Near(Vector3.Lerp(start, new Vector3(8f, 0f), 0.5f), view().center, 0.5f);
            Assert.True(Engine.RunUntil(() => !focus.IsActive(), 60));
            // pushed back inside the screen bounds
            Near(new Vector3(8f, 0f), view().center, 0.01f);
            // While the override holds, moving Larry to the Counter does not move the camera.
            Characters.SetCharacterToWaypoint(LarryId, room.Spots["Counter"]);
            Engine.RunFor(1f);
            Near(new Vector3(8f, 0f), view().center, 0.01f);

            Run(Cmd("SetCameraFocusCommand", "'clearFocus':true"));
            Engine.RunFor(3f);
            // Once the override is cleared, the camera eases back toward Larry at the Counter, x
            // 6.
            Assert.InRange(view().center.x, 5f, 7f);
            NoErrors();
        }
    }

    public class GameWorldFadeTests : GameWorldTest
    {
        [Fact]
        public void TheFadeGetsItsModeAndMaskCentresTheMaskOnTheCharacterAndRendersThem()
        {
            CharacterComponent larry = LarryInTheBar();
            LarryFadeSystem fades = Sys<LarryFadeSystem>();
            room.Profile.TryGetSettings(out LarryFade fade);
            Assert.Same(room.Rig.GetComponent<LarryFadeComponent>(), fades.GetComponent());
            Assert.Equal(LarryFadeModeEnum.Mask, fade.mode.value);
            Assert.Equal("FadeMask", fade.mask.value.name);

            Bounds body = larry.GetComponentInChildren<SpriteRenderer>().bounds;
            // The mask centre is the viewport point three-quarters up Larry's sprite, shifted so
            // the viewport centre becomes (0,0).
            Near((Vector2)room.Lens.WorldToViewportPoint(body.center + Vector3.up * body.extents.y * 0.5f) - Vector2.one * 0.5f, fade.center.value);
            Texture2D keyhole = new Texture2D(4, 4) { name = "Keyhole" };
            fades.SetFadeMask(keyhole);
            Assert.Same(keyhole, fade.mask.value);
            // Half a second into a one-second red fade-out, the fade is partway through when the
            // renderer is run.
            Sys<FadeSystem>().StartFadeOperation(InOutEnum.Out, new FadeDurationConfig(true, 1f), new FadeColorConfig { OverrideColor = true, Color = Color.red });
            Engine.RunFor(0.5f);
            PostProcessRenderContext context = new PostProcessRenderContext();
            LarryFadeRenderer renderer = new LarryFadeRenderer();
            renderer.SetSettings(fade);
            Assert.True(fade.IsEnabledAndSupported(context));
            // Rendering by hand records one blit whose pass index equals the mode, with the fade
            // colour and the mask's tiling and offset.
            renderer.Render(context);
            UnityEngine.Rendering.CommandBuffer.Blit masked = context.command.Blits.Single();
            Assert.Equal((int)LarryFadeModeEnum.Mask, masked.pass);
            Assert.Equal(Color.red, (Color)masked.properties.GetVector("_Color"));
            Near(fade.maskTransform, masked.properties.GetVector("_MaskTex_ST"));

            // Simple mode renders without the mask. Clearing the mask puts back the default
            // FadeMask.
            Run(Cmd("SetFadeModeCommand", "'fadeMode':'Simple'") + "," + Cmd("SetFadeMaskCommand", "'clearFadeMask':true"));
            Assert.Equal(LarryFadeModeEnum.Simple, fade.mode.value);
            Assert.Equal("FadeMask", fade.mask.value.name);
            renderer.Render(context);
            // The context is reused, so the second render is the second blit recorded, and it
            // carries the fade progress as _Alpha.
            Assert.Equal((int)LarryFadeModeEnum.Simple, context.command.Blits[1].pass);
            Assert.Equal(fade.progress.value, context.command.Blits[1].properties.GetFloat("_Alpha"));
            Run(Cmd("SetFadeModeCommand", "'clearFadeMode':true"));
            Assert.Equal(LarryFadeModeEnum.Mask, fade.mode.value);

            // Deactivating the rig removes the fade component from the fade system and disables
            // the fade settings.
            room.Rig.gameObject.SetActive(false);
            Assert.Null(fades.GetComponent());
            Assert.False(fade.enabled.value);
            NoErrors();
        }
    }
}
