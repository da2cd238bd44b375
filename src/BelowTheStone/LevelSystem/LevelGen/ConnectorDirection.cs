// The edge of a structure piece that a connector sits on.
namespace BelowTheStone.LevelSystem.LevelGen
{
    public enum ConnectorDirection
    {
        Up,
        Down,
        Left,
        Right
    }
}
