/*
 * Checks that F12 alone writes nothing, and that Shift+F12 writes one PNG into the data folder's
 * Screens directory. The file's name must match the bts-screen pattern, and the width and height
 * in its header must match the screen.
 */
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public class ScreenshotTests : FlowTest
    {
        [Fact]
        public void ShiftF12WritesAScreenshotOfTheScreensSize()
        {
            StartGame();
            EngineHost.Step();
            string screens = Path.Combine(DataPath, "Screens");
            Assert.Empty(Directory.GetFiles(screens));

            HostInput.Press("<Keyboard>/f12");
            EngineHost.Step();
            HostInput.Release("<Keyboard>/f12");
            EngineHost.Step();
            Assert.Empty(Directory.GetFiles(screens));

            HostInput.Press("<Keyboard>/leftShift");
            HostInput.Press("<Keyboard>/f12");
            EngineHost.Step(3);

            string shot = Assert.Single(Directory.GetFiles(screens));
            Assert.Matches(@"bts-screen-\d+-\d+-\d+-\d+-\d+\.png$", shot);
            byte[] png = File.ReadAllBytes(shot);
            // Every PNG begins with byte 0x89 followed by "PNG".
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
            // The IHDR chunk puts width at byte offset 16 and height at 20.
            Assert.Equal(Screen.width, ReadInt(png, 16));
            Assert.Equal(Screen.height, ReadInt(png, 20));
        }

        /// <summary>
        /// Big-endian 32-bit read, as PNG stores integers: bytes 00 00 07 80 give 1920.
        /// </summary>
        private static int ReadInt(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
    }
}
