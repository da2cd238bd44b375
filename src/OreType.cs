/*
 * Describes an ore as a database element with a display name, wall sprite, item drop picker, added
 * hardness, strength tier and an optional special logic prefab, each exposed read-only.
 */
using UnityEngine;
using BelowTheStone.NewDatabase;
using BelowTheStone.Util;

public class OreType : DatabaseElement
{
    [SerializeField]
    private string displayName;
    [SerializeField]
    private Sprite wallSprite;
    [SerializeField]
    private ItemStackPicker itemDrop;
    [SerializeField]
    private float addedHardness;
    [SerializeField]
    private int strengthTier;
    [SerializeField]
    private GameObject specialLogicPrefab;

    public string DisplayName => displayName;
    public Sprite WallSprite => wallSprite;
    public ItemStackPicker ItemDrop => itemDrop;
    public float AddedHardness => addedHardness;
    /// <summary>
    /// The tier is stored as an int but exposed as a float.
    /// </summary>
    public float StrengthTier => strengthTier;
    public GameObject SpecialLogicPrefab => specialLogicPrefab;
}
