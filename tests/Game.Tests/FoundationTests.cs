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

            GameObject second = new GameObject("Second", typeof(SystemManager), typeof(PlatformSystem));
            Assert.True(second == null);
            Assert.Same(boot.GetComponent<PlatformSystem>(), SystemManager.GetSystem<PlatformSystem>());
        }
    }

    public class DatabaseTests : GameTest
    {
        [Fact]
        public void DatabaseLoadsFromItsResourcesPathAndFindsEntriesByRefAndKey()
        {
            ColorsDatabase colors = CBDatabaseManager.GetDatabase<ColorsDatabase>();

            Assert.Equal("StyleDef/Colors", CBDatabaseManager.GetDatabasePath(typeof(ColorsDatabase)));
            Assert.Equal(Color.black, colors.GetEntry(new CBDatabaseRef("color-black")).GetColor());
            Assert.Equal("Highlight", colors.GetEntry("color-highlight").EntryKey.KeyName);
            Assert.Null(colors.GetEntry(new CBDatabaseRef()));
            Assert.Equal(new[] { "color-white", "color-black", "color-highlight" }, colors.Select(e => e.EntryKey.KeyID).ToArray());
            Assert.Same(colors, CBDatabaseManager.GetDatabase(typeof(ColorsDatabase)));
        }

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
            Engine.Reset();

            string log = File.ReadAllText(Path.Combine(DataPath, "logfile.log"));
            Assert.Contains("MESSAGE: Logging System initialized.", log);
            Assert.Contains("WARNING: disk almost full", log);
            Assert.Contains("MESSAGE: hello log", log);
            Assert.Contains("MESSAGE: Closed file!", log);
        }
    }

    public class VersionLabelTests : GameTest
    {
        [Fact]
        public void VersionNumberShowsTheVersionAsset()
        {
            GameObject label = new GameObject("Version", typeof(VersionNumber));
            Engine.RunFrame();

            Assert.Equal("0.9.3 build 1207", CBBuildVersion.GetAsset().GetVersionAndID());
            Assert.Equal("0.9.3", GUI.lastLabel);
            Assert.NotNull(label);
        }
    }
}
