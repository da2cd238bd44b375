// The kind of a structure piece in a generated region; the start room keeps the first value, Room.
namespace BelowTheStone.LevelSystem.LevelGen
{
    public enum ComponentType
    {
        Room,
        Hallway,
        Junction
    }
}
