// J34: the first commit's test scripts do what they do: save and load a value map, write JSON, move by the axes, copy data.
using System;
using System.IO;
using System.Reflection;
using BelowTheStone.DataMapping;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public class TestScriptsTests : EngineTest
    {
        /// <summary>
        /// HOME is saved here so Dispose can put it back.
        /// </summary>
        private readonly string oldHome = Environment.GetEnvironmentVariable("HOME");
        private readonly string desktop;

        /// <summary>
        /// Points HOME at the test's data folder and creates a Desktop folder there; on systems
        /// where the Desktop path is derived from HOME, the scripts then write into this folder.
        /// </summary>
        public TestScriptsTests()
        {
            // The scripts write to the user's Desktop folder: here a Desktop under the test's own home folder.
            Environment.SetEnvironmentVariable("HOME", DataPath);
            Directory.CreateDirectory(Path.Combine(DataPath, "Desktop"));
            // Read back after HOME changes, so this is the folder the scripts resolve to.
            desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            base.Dispose();
        }

        /// <summary>
        /// Calls a private instance method by name with no arguments; the scripts' context-menu
        /// actions are private.
        /// </summary>
        private static void ContextMenu(object target, string method) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);

        [Fact]
        public void TestFileSaveWritesTheMapThatLoadFileReadsBack()
        {
            var save = new GameObject("Save", typeof(TestFileSave)).GetComponent<TestFileSave>();
            save.MyNumber = 7;
            save.MyFloat = 2.5f;
            save.MyVector = new Vector3(1, 2, 3);
            // SaveFile writes asdasdasd.txt in the Desktop folder as an ADMap, read back below.
            ContextMenu(save, "SaveFile");

            var map = new ADMap();
            using (var reader = new BinaryReader(File.OpenRead(Path.Combine(desktop, "asdasdasd.txt"))))
            {
                map.ReadFromStream(reader);
            }
            var values = new System.Collections.Generic.Dictionary<string, object>();
            // Flattens the map into a dictionary from each key to its stored data value.
            foreach (var pair in map)
            {
                values[pair.Key] = pair.Value.data;
            }
            Assert.Equal(7, values["MyNumber"]);
            Assert.Equal(2.5f, values["MyFloat"]);
            Assert.Equal(new Vector3(1, 2, 3), values["MyVector"]);
            // Alongside the three set fields, the map also holds a fixed Name entry.
            Assert.Equal("Jordan", values["Name"]);
            // LoadFile reads the same file back; the test only requires that it does not throw.
            ContextMenu(save, "LoadFile");
        }

        [Fact]
        public void TestJsonWritesThePlayersFields()
        {
            new GameObject("Json", typeof(TestJson)).GetComponent<TestJson>().SaveFile();
            string json = File.ReadAllText(Path.Combine(desktop, "player.json"));
            Assert.Contains("\"plyHealth\":100", json);
            Assert.Contains("\"heldItem\":\"iron_sword\"", json);
            // The player object's own field name is not in the JSON, only the fields written out.
            Assert.DoesNotContain("thePlayer", json);
        }

        [Fact]
        public void TestMoveAndTestInputFollowTheHorizontalAxis()
        {
            var walker = new GameObject("Walker", typeof(TestMove));
            // A second object with a Rigidbody2D, a VelocityMover and a TestInput follows the same
            // axis through its velocity.
            var body = new GameObject("Body", typeof(Rigidbody2D), typeof(VelocityMover), typeof(TestInput));
            HostInput.Press("<Keyboard>/d");
            EngineHost.Step(60);
            HostInput.Release("<Keyboard>/d");
            // Sixty frames with D held move the walker to between 5.5 and 6.5 units on x, with y
            // unchanged.
            Assert.InRange(walker.transform.position.x, 5.5f, 6.5f);
            Assert.Equal(0f, walker.transform.position.y);
            Assert.Equal(new Vector2(8, 0), body.GetComponent<VelocityMover>().TargetVelocity);
            Assert.True(body.transform.position.x > 1f);
        }

        [Fact]
        public void TestDataCopiesItsData()
        {
            var data = new TestData { data = 5 };
            // Copy returns an object, cast here; it has to be a new instance carrying the same
            // data value.
            var copy = (TestData)data.Copy();
            Assert.NotSame(data, copy);
            Assert.Equal(5, copy.data);
        }
    }
}
