/*
 * Generates a level whose layer carries coal ore, prints three textures of it (cave, biome and
 * ore), and checks every tile's pixel in each against that tile's state. It then saves the cave
 * texture to a desktop folder redirected through HOME and checks the PNG signature and width.
 */
using System;
using System.IO;
using BelowTheStone.LevelSystem;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class PrintTests : LevelTest
    {
        [Fact]
        public void LevelPrinter_PrintsCaveBiomeAndOres_AndSavesAPng()
        {
            OreType coal = LevelContent.Get<OreType>("coal_ore");
            Level level = Generate(Layer(coal), 8, 12345);

            Texture2D cave = LevelPrinter.PrintCaveStructure(level);
            Texture2D biome = LevelPrinter.PrintBiomeStructure(level);
            Texture2D ores = LevelPrinter.PrintOreStructure(level);

            Assert.Equal(64, cave.width);
            Assert.Equal(64, ores.height);
            int orePixels = 0;
            foreach (BlockPosition p in LevelUtil.IterateLevel(level))
            {
                // Shifts level coordinates so that -32..31 map to pixels 0..63.
                int x = p.x + 32, y = p.y + 32;
                BlockTileData tile = level.GetTile(p);
                Assert.Equal(tile.BlockState.IsAir ? Color.black : Color.white, cave.GetPixel(x, y));
                Assert.Equal(new Color(0f, 0f, 1f), biome.GetPixel(x, y));
                Color expected = tile.BlockState.OreData == null ? Color.black : new Color(1f, 0.5f, 0f);
                // Compared as Color32 because the 0.5 green channel only matches after 8-bit
                // quantisation.
                Assert.Equal((Color32)expected, (Color32)ores.GetPixel(x, y));
                orePixels += tile.BlockState.OreData == coal ? 1 : 0;
            }
            Assert.True(orePixels > 0);

            string home = Environment.GetEnvironmentVariable("HOME");
            try
            {
                // HOME points at the test data folder so the desktop save lands there; the finally
                // block restores the old value.
                Environment.SetEnvironmentVariable("HOME", DataPath);
                Directory.CreateDirectory(Path.Combine(DataPath, "Desktop"));
                LevelPrinter.SaveImageToDesktop(cave, "cave");
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
            }
            byte[] png = File.ReadAllBytes(Path.Combine(DataPath, "Desktop", "cave.png"));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
            // PNG width is a big-endian field at bytes 16..19; bytes 18 and 19 are enough to read
            // 64.
            Assert.Equal(64, png[19] | png[18] << 8);
        }
    }
}
