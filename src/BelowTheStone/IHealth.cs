// Read-only view of a health value, as the health displays use it.
namespace BelowTheStone
{
    public interface IHealth
    {
        int value { get; }
        float normalized { get; }
    }
}
