// Where a placeable entity may be put: on the cave floor, on a wall, or on both.
namespace BelowTheStone
{
    public enum PlaceableZone
    {
        Floor,
        Wall,
        Both
    }
}
