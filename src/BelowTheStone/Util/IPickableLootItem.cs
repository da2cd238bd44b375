// A loot entry that produces an item stack description each time it is picked.
using BelowTheStone.InventorySystem;

namespace BelowTheStone.Util
{
    public interface IPickableLootItem : IPickableItem<ItemStackPrototype>
    {
    }
}
