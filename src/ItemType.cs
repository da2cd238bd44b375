// Database entry of an item kind: its name, description, icon, stack limit, gold value and the prefab held when it is equipped.
using BelowTheStone.NewDatabase;
using UnityEngine;

public class ItemType : DatabaseElement
{
    [Header("Item Properties")]
    [SerializeField]
    private string displayName;
    [SerializeField]
    private string description;
    [SerializeField]
    private Sprite inventorySprite;
    [SerializeField]
    private int stackLimit = 99;
    [SerializeField]
    private int goldCoinValue;
    [SerializeField]
    private bool collectionMissionItem;
    [SerializeField]
    private EquippedItem equippedItemPrefab;

    public string DisplayName => displayName;
    public string Description => description;
    public Sprite InventorySprite => inventorySprite;
    public int StackLimit => stackLimit;
    public int GoldCoinValue => goldCoinValue;
    public bool CollectionMissionItem => collectionMissionItem;
    public EquippedItem EquippedItemPrefab => equippedItemPrefab;

    //UI display of item stats
    public virtual string Stats => "";
}
