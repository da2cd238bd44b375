/*
 * Renders a level into square, point-filtered textures with one pixel per block, showing solid
 * versus air, biome debug colors or ore colors. It can also write a texture as a PNG to the
 * desktop. Each print walks every block position of the level and subtracts the grid origin, so
 * the origin block lands on pixel (0, 0).
 */
using BelowTheStone;
using BelowTheStone.LevelSystem;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LevelPrinter
{
	public static Texture2D PrintCaveStructure(Level level)
	{
		int size = level.levelGrid.levelSizeInBlocks;
		Texture2D image = new Texture2D(size, size, TextureFormat.RGB24, false);
		// Point filtering keeps each block a sharp square when the small texture is scaled up.
		image.filterMode = FilterMode.Point;

		foreach (BlockPosition blockPosition in LevelUtil.IterateLevel(level))
		{
			// Air is black and any other block is white.
			Color color = level.GetBlockState(blockPosition).IsAir ? Color.black : Color.white;
			image.SetPixel(blockPosition.x - level.levelGrid.originBlock.x, blockPosition.y - level.levelGrid.originBlock.y, color);
		}


		// Apply uploads the SetPixel changes; until then the GPU copy is unchanged.
		image.Apply();

		return image;
	}

	public static Texture2D PrintBiomeStructure(Level level)
	{
		int size = level.levelGrid.levelSizeInBlocks;
		Texture2D image = new Texture2D(size, size, TextureFormat.RGB24, false);
		image.filterMode = FilterMode.Point;

		foreach (BlockPosition blockPosition in LevelUtil.IterateLevel(level))
		{
			Color color = level.GetTile(blockPosition).Biome.DebugColor;
			image.SetPixel(blockPosition.x - level.levelGrid.originBlock.x, blockPosition.y - level.levelGrid.originBlock.y, color);
		}


		image.Apply();

		return image;
	}

	public static Texture2D PrintOreStructure(Level level)
	{
		// Caches one color per ore type for this call, so each ore texture is sampled only once.
		Dictionary<OreType, Color> oreColors = new Dictionary<OreType, Color>();

		int size = level.levelGrid.levelSizeInBlocks;
		Texture2D image = new Texture2D(size, size, TextureFormat.RGB24, false);
		image.filterMode = FilterMode.Point;

		foreach (BlockPosition blockPosition in LevelUtil.IterateLevel(level))
		{
			OreType ore = level.GetTile(blockPosition).BlockState.OreData;
			Color color = Color.black;
			if (ore != null)
			{
				if (!oreColors.TryGetValue(ore, out color))
				{
					color = GetColorForTexture(ore.WallSprite.texture);
					oreColors.Add(ore, color);
				}
			}
			image.SetPixel(blockPosition.x - level.levelGrid.originBlock.x, blockPosition.y - level.levelGrid.originBlock.y, color);
		}


		image.Apply();

		return image;
	}

	private static Color QuickConvertIntToColor(int number)
	{
		// Unpacks 0xRRGGBB into channels; for example, 0xFF8000 gives (1, 0.502, 0).
		return new Color(((number & 0xFF0000) >> 16) / 255f, ((number & 0x00FF00) >> 8) / 255f, (number & 0x0000FF) / 255f);
	}

	public static void SaveImageToDesktop(Texture2D image, string fileName)
	{
		byte[] b = image.EncodeToPNG();
		// An existing file with the same name is overwritten.
		string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/" + fileName + ".png";
		File.WriteAllBytes(path, b);

		Debug.Log("image successfully written to: " + path);
	}

	/// <summary>
	/// Estimates a texture's color by averaging up to 8 random pixels with alpha of at least 0.75,
	/// trying at most width×height times. The texture must be readable. If no pixel qualifies the
	/// result is black, and alpha is forced to 1 either way.
	/// </summary>
	private static Color GetColorForTexture(Texture2D tex)
	{
		Color result = Color.black;

		int successPixels = 0;
		for (int i = 0, iterations = tex.width * tex.height; successPixels < 8 && i < iterations; i++)
		{
			int x = Random.Range(0, tex.width);
			int y = Random.Range(0, tex.height);
			Color random = tex.GetPixel(x, y);

			//only count pixels that aren't mostly transparent
			if (random.a >= 0.75f)
			{
				result += random;
				successPixels++;
			}
		}


		// Example: three accepted pixels are summed and divided by 3.
		if (successPixels > 0)
			result /= successPixels;
		result.a = 1.0f;

		return result;
	}
}
