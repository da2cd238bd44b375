// Puts the item of the selected hotbar slot in the character's hands: it spawns the item type's EquippedItem on the hands, gives it the player controls and passes on the aim.
using BelowTheStone.InventorySystem;
using UnityEngine;

public class ItemEquipper : MonoBehaviour
{
    private CharacterHandsController handsController;

    private EquippedItem equippedItem;
    private ItemStack equippedStack;
    private ItemType equippedType;

    private float itemHoldHeight;
    private Vector2 aimDirection;
    private Vector2 bodyAimDirection;

    public bool EquipUpdatingEnabled { get; set; } = true;

    public EquippedItem EquippedItem => equippedItem;

    private void Awake()
    {
        handsController = GetComponentInChildren<CharacterHandsController>();
    }

    private void Update()
    {
        if (!EquipUpdatingEnabled)
            return;

        ItemStack stack = Game.SessionData.PlayerInventory.GetEquippedItem();
        ItemType type = stack.Empty ? null : stack.ItemType;

        if (stack != equippedStack || type != equippedType)
        {
            Unequip();
            Equip(stack, type);
        }
    }

    public void SetItemHoldHeight(float height)
    {
        itemHoldHeight = height;
        if (equippedItem != null)
            equippedItem.ItemHoldHeight = height;
    }

    public void SetItemAimDirection(Vector2 direction)
    {
        aimDirection = direction;
        if (equippedItem != null)
            equippedItem.AimDirection = direction;
    }

    public void SetItemBodyAimDirection(Vector2 direction)
    {
        bodyAimDirection = direction;
        if (equippedItem != null)
            equippedItem.BodyAimDirection = direction;
    }

    private void Equip(ItemStack stack, ItemType type)
    {
        equippedStack = stack;
        equippedType = type;

        if (type == null || type.EquippedItemPrefab == null)
            return;

        // Spawned under the hands, so the item's scripts find them when they wake.
        equippedItem = Instantiate(type.EquippedItemPrefab, handsController.transform);
        equippedItem.Init(this);
        equippedItem.InitItemData(type, stack);
        equippedItem.AttachToCharacter(handsController.gameObject);
        equippedItem.ItemHoldHeight = itemHoldHeight;
        equippedItem.AimDirection = aimDirection;
        equippedItem.BodyAimDirection = bodyAimDirection;

        if (equippedItem.HandAnimations != null)
            handsController.HandAnim.runtimeAnimatorController = equippedItem.HandAnimations;

        equippedItem.InitPlayerControlls(BelowTheStoneMainLogic.BTSControlls);
    }

    private void Unequip()
    {
        if (equippedItem != null)
        {
            // Disabled at once, so its controls let go before the next item takes the same actions.
            equippedItem.gameObject.SetActive(false);
            Destroy(equippedItem.gameObject);
        }
        equippedItem = null;
    }
}
