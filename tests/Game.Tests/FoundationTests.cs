/*
 * Covers the game's base services: registration of systems from the boot object, databases loaded
 * from resources, and value helpers for variants, integer lists and comparisons. It also covers
 * the file log, the version label, CSV reading, easing curves and tweens, and platform and palette
 * lookups. Engine-backed classes derive from GameTest and drive its simulated frames;
 * ValueHelperTests needs no engine setup and derives from nothing. Results are compared with fixed
 * data from the project's assets, such as palette colours and the version asset.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZalveTec.BuildAutomation;
using ZalveTec.Databases;
using ZalveTec.Logging;
using ZalveTec.Platforms;
using ZalveTec.StyleDef;
using ZalveTec.Systems;
using ZalveTec.Utils;
using ZalveTec.Actions;

namespace Game.Tests
{
    public class SystemRegistryTests : GameTest
    {
        [Fact]
        public void BootObjectRegistersItsSystemsAndDestroysASecondManager()
        {
            GameObject boot = BootSystems();

            Assert.True(SystemManager.IsInitialized());
            Assert.Same(boot.GetComponent<PlatformSystem>(), SystemManager.GetSystem<PlatformSystem>());
            Assert.Same(boot.GetComponent<StyleDefSystem>(), SystemManager.GetSystem<StyleDefSystem>());

            // A second object carrying a SystemManager is expected to be destroyed by the time its
            // constructor returns. Unity's overloaded == reports a destroyed object as null, which
            // the next assertion relies on, and the registry must still return the boot object's
            // systems.
            GameObject second = new GameObject("Second", typeof(SystemManager), typeof(PlatformSystem));
            Assert.True(second == null);
            Assert.Same(boot.GetComponent<PlatformSystem>(), SystemManager.GetSystem<PlatformSystem>());
        }
    }

    public class DatabaseTests : GameTest
    {
        /// <summary>
        /// GetDatabase loads the asset from the resources path registered for the type. Entries are
        /// found by ref or by key string, and an empty ref gives null. Enumeration keeps the
        /// asset's order, of which only the first three are checked, and a lookup by Type returns
        /// the very same instance.
        /// </summary>
        [Fact]
        public void DatabaseLoadsFromItsResourcesPathAndFindsEntriesByRefAndKey()
        {
            ColorsDatabase colors = CBDatabaseManager.GetDatabase<ColorsDatabase>();

            Assert.Equal("StyleDef/Colors", CBDatabaseManager.GetDatabasePath(typeof(ColorsDatabase)));
            Assert.Equal(Color.black, colors.GetEntry(new CBDatabaseRef("color-black")).GetColor());
            Assert.Equal("Highlight", colors.GetEntry("color-highlight").EntryKey.KeyName);
            Assert.Null(colors.GetEntry(new CBDatabaseRef()));
            Assert.Equal(new[] { "color-white", "color-black", "color-highlight" }, colors.Select(e => e.EntryKey.KeyID).Take(3).ToArray());
            Assert.Same(colors, CBDatabaseManager.GetDatabase(typeof(ColorsDatabase)));
        }

        /// <summary>
        /// The style system's colour lookup throws DatabaseEntryNotFoundException for an id missing
        /// from the palette instead of returning a default colour.
        /// </summary>
        [Fact]
        public void StyleDefSystemThrowsForAnUnknownColour()
        {
            BootSystems();
            StyleDefSystem style = SystemManager.GetSystem<StyleDefSystem>();

            Assert.Equal(Color.white, style.GetColor(new CBDatabaseRef("color-white")));
            Assert.Throws<DatabaseEntryNotFoundException>(() => style.GetColor(new CBDatabaseRef("nope")));
        }
    }

    public class ValueHelperTests
    {
        /// <summary>
        /// Ints, floats, strings and bools each compare with the given operator; int 1 against
        /// float 1f is not Equal, since the stored types differ.
        /// </summary>
        [Fact]
        public void VariantComparesOnlySameTypedValues()
        {
            Assert.True(new Variant(3).CompareTo(new Variant(2), ComparisonOperatorsEnum.Greater));
            Assert.True(new Variant(0.5f).CompareTo(new Variant(0.5f), ComparisonOperatorsEnum.LessEqual));
            Assert.True(new Variant("a").CompareTo(new Variant("b"), ComparisonOperatorsEnum.NotEqual));
            Assert.False(new Variant("a").CompareTo(new Variant("b"), ComparisonOperatorsEnum.Greater));
            Assert.False(new Variant(1).CompareTo(new Variant(1f), ComparisonOperatorsEnum.Equal));
            Assert.True(new Variant(true).CompareTo(new Variant(true), ComparisonOperatorsEnum.Equal));
        }

        /// <summary>
        /// Cycle wraps from the last index to 0, and Stop repeats the last index once it reaches
        /// it. Shuffle's first four draws are a permutation of 0 to 3. Across 40 draws, which span
        /// several passes, no value follows itself, including where one pass ends and the next
        /// begins.
        /// </summary>
        [Fact]
        public void IntListsCycleStopAndShuffleWithoutRepeats()
        {
            BaseIntList cycle = IntListFactory.CreateIntList(IntListTypeEnum.Cycle, 3);
            Assert.Equal(new[] { 0, 1, 2, 0, 1 }, Enumerable.Range(0, 5).Select(i => cycle.Next()).ToArray());

            BaseIntList stop = IntListFactory.CreateIntList(IntListTypeEnum.Stop, 3);
            Assert.Equal(new[] { 0, 1, 2, 2, 2 }, Enumerable.Range(0, 5).Select(i => stop.Next()).ToArray());

            BaseIntList shuffle = IntListFactory.CreateIntList(IntListTypeEnum.Shuffle, 4);
            int[] values = Enumerable.Range(0, 40).Select(i => shuffle.Next()).ToArray();
            Assert.Equal(new[] { 0, 1, 2, 3 }, values.Take(4).OrderBy(v => v).ToArray());
            for (int i = 1; i < values.Length; i++)
            {
                Assert.NotEqual(values[i - 1], values[i]);
            }
        }

        [Fact]
        public void ComparisonsFollowTheirOperators()
        {
            // 1.0000001f is the next float above 1, so Float Equal must tolerate that gap;
            // Int.Clamp(9, 0, 5) is cut to the upper bound 5.
            Assert.True(Float.Compare(1f, 1.0000001f, ComparisonOperatorsEnum.Equal));
            Assert.True(Float.Compare(2f, 1f, ComparisonOperatorsEnum.GreaterEqual));
            Assert.True(Int.Compare(1, 2, ComparisonOperatorsEnum.Less));
            Assert.False(Int.Compare(2, 2, ComparisonOperatorsEnum.NotEqual));
            Assert.Equal(5, Int.Clamp(9, 0, 5));
        }
    }

    public class FileLogTests : GameTest
    {
        [Fact]
        public void LogSystemWritesDebugOutputToTheLogFileWhenEnabled()
        {
            BootSystems();
            SystemManager.GetSystem<LogSystem>().LogWarning("disk almost full");
            Debug.Log("hello log");
            // Resetting the engine shuts the log system down, which writes the closing line the
            // last assertion looks for, so the file is read only afterwards.
            Engine.Reset();

            string log = File.ReadAllText(Path.Combine(DataPath, "logfile.log"));
            // Each line carries its level prefix; plain Debug.Log output is captured as a MESSAGE
            // alongside the log system's own calls.
            Assert.Contains("MESSAGE: Logging System initialized.", log);
            Assert.Contains("WARNING: disk almost full", log);
            Assert.Contains("MESSAGE: hello log", log);
            Assert.Contains("MESSAGE: Closed file!", log);
        }
    }

    public class VersionLabelTests : GameTest
    {
        /// <summary>
        /// VersionNumber draws only the version part of the asset through a GUI label after one
        /// frame, while GetVersionAndID joins version and ID with ' build '. The ResourcesFile
        /// deserialized with just a file name loads the same asset and gives the ID alone.
        /// </summary>
        [Fact]
        public void VersionNumberShowsTheVersionAsset()
        {
            GameObject label = new GameObject("Version", typeof(VersionNumber));
            Engine.RunFrame();

            Assert.Equal("0.9.3 build 1207", CBBuildVersion.GetAsset().GetVersionAndID());
            Assert.Equal("0.9.3", GUI.lastLabel);
            Assert.NotNull(label);

            ZalveTec.FileIO.ResourcesFile file = JsonUtility.FromJson<ZalveTec.FileIO.ResourcesFile>("{\"fileName\":\"Version\"}");
            Assert.Equal("1207", file.Load<CBBuildVersion>().GetID());
        }

        /// <summary>
        /// Blank lines are skipped, both CRLF and LF end a line, and only the first comma splits,
        /// so 'quote,a, b' keeps 'a, b' with its space as the value.
        /// </summary>
        [Fact]
        public void ReadCSVSplitsEachLineAtItsFirstComma()
        {
            Dictionary<string, string> values = ZalveTec.FileIO.FileReader.ReadCSV("name,Larry\r\n\r\nquote,a, b\nlast,1");

            Assert.Equal(new Dictionary<string, string> { { "name", "Larry" }, { "quote", "a, b" }, { "last", "1" } }, values);
        }
    }

    public class TweenTests : GameTest
    {
        [Fact]
        public void EasingCurvesMapTheirEndsAndShape()
        {
            // At t = 0.5: InQuad 0.5² = 0.25, OutQuad 1 − 0.5² = 0.75, OutCubic 1 − 0.5³ = 0.875,
            // InQuart 0.5⁴ = 0.0625, and Linear from 10 to 20 gives 15.
            Assert.Equal(0.25f, Easing.EvalEasing(Easing.Type.EaseInQuad, 0.5f), 3);
            Assert.Equal(0.75f, Easing.EvalEasing(Easing.Type.EaseOutQuad, 0.5f), 3);
            Assert.Equal(0.5f, Easing.EvalEasing(Easing.Type.EaseInOutQuad, 0.5f), 3);
            Assert.Equal(0.875f, Easing.EvalEasing(Easing.Type.EaseOutCubic, 0.5f), 3);
            Assert.Equal(0.0625f, Easing.EvalEasing(Easing.Type.EaseInQuart, 0.5f), 3);
            Assert.Equal(15f, Easing.EvalEasing(Easing.Type.Linear, 10f, 20f, 0.5f), 3);
            // Every curve, in its (start, end, t) form, must map t = 0 to the start and t = 1 to
            // the end.
            foreach (Easing.Type type in System.Enum.GetValues(typeof(Easing.Type)))
            {
                Assert.Equal(0f, Easing.GetFunction(type)(0f, 1f, 0f), 3);
                Assert.Equal(1f, Easing.GetFunction(type)(0f, 1f, 1f), 3);
            }
        }

        [Fact]
        public void ScaleTweenFollowsTheLoopsTimeToItsTarget()
        {
            // CBGameObjectNote is used here just as a MonoBehaviour to host the coroutine.
            MonoBehaviour runner = new GameObject("Runner").AddComponent<ZalveTec.Utils.CBGameObjectNote>();
            Transform target = new GameObject("Target").transform;
            target.localScale = Vector3.one;

            // Linear scale from 1 to 3 over 1 s: after 0.5 s x is about 2, with the range allowing
            // for frame steps, and after 1.1 s it has settled exactly on 3.
            runner.StartCoroutine(TweenOperations.scale(target, Vector3.one, Vector3.one * 3f, 1f, Easing.Type.Linear));
            Engine.RunFor(0.5f);
            Assert.InRange(target.localScale.x, 1.9f, 2.1f);

            Engine.RunFor(0.6f);
            Assert.Equal(3f, target.localScale.x, 3);
        }
    }

    public class PlatformAndPaletteTests : GameTest
    {
        [Fact]
        public void SetPlatformCommandChangesThePlatformThatTheConditionReads()
        {
            BootSystems();
            // platform-steam is not the platform after boot, so the condition starts false; once
            // the command has run, the same condition reads the new id.
            PlatformIDCondition isSteam = Asset<PlatformIDCondition>("{'platformRef':{'KeyId':'platform-steam'}}");
            Assert.False(isSteam.GetValue());

            ZalveTec.Actions.CBAction action = Action("[{'$type':'ZalveTec.Platforms.SetPlatformCommand','platformRef':{'KeyId':'platform-steam'}}]");
            SystemManager.GetSystem<ActionSystem>().StartAction(action);
            Engine.RunFrames(2);

            Assert.Equal("platform-steam", SystemManager.GetSystem<PlatformSystem>().GetPlatformID());
            Assert.True(isSteam.GetValue());
        }

        [Fact]
        public void TintersColourTheirRendererFromThePalette()
        {
            BootSystems();
            // The SpriteTinter is added with its Tint ref, and the assertion reads the
            // SpriteRenderer on the same object. The LightTinter's field is written while the lamp
            // is inactive, so it is in place when the component activates.
            SpriteRenderer sprite = SceneObject<SpriteTinter>("Sprite", "{'Tint':{'KeyId':'color-highlight'}}").GetComponent<SpriteRenderer>();
            GameObject lamp = new GameObject("Lamp");
            lamp.SetActive(false);
            Light light = lamp.AddComponent<Light>();
            JsonUtility.FromJsonOverwrite("{\"tint\":{\"KeyId\":\"color-black\"}}", lamp.AddComponent<LightTinter>());
            lamp.SetActive(true);
            Engine.RunFrame();

            // The palette entries used: color-highlight is (1, 0.8, 0.2, 1) and color-black is
            // black.
            Assert.Equal(new Color(1f, 0.8f, 0.2f, 1f), sprite.color);
            Assert.Equal(Color.black, light.color);
        }
    }
}
