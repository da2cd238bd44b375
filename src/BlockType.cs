/*
 * Defines a block asset, created from the asset menu, that holds wall and floor visuals, a
 * hardness and a minable flag, and decides whether a block counts as air.
 */
using UnityEngine;
using BelowTheStone.NewDatabase;
using BelowTheStone;
using Databases = BelowTheStone.Databases;

[CreateAssetMenu(fileName = "New Block Type", menuName = "Below The Stone/Database Objects/Block Type")]
public class BlockType : DatabaseElement
{
    [SerializeField]
    private Texture2D wallTexture;
    [SerializeField]
    private Sprite[] wallSprites;
    [SerializeField]
    private FloorTileType floorTile;
    [SerializeField]
    private Material customFloorMaterial;

    [SerializeField]
    private int hardness = 20;
    [SerializeField]
    private bool canMine = true;

    public Sprite TEMP_FloorSprite;

    public Texture2D WallTexture => wallTexture;
    public FloorTileType FloorTile => floorTile;
    public Material CustomFloorMaterial => customFloorMaterial;

    public int Hardness => hardness;
    public bool CanMine => canMine;

    public Sprite GetWallSprite(int i)
    {
        // Returns null when no sprites are set. An index outside the array throws.
        if (wallSprites == null || wallSprites.Length == 0)
            return null;
        return wallSprites[i];
    }

    /// <summary>
    /// Null, the database AIR entry and any block whose NameID is "air" all count as air.
    /// </summary>
    public static bool IsAir(BlockType blockType) => 
        blockType == null || blockType == Databases.Blocks.AIR || blockType.NameID == "air";
}
