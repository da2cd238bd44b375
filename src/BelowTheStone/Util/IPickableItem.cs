// A source that produces a value each time it is picked.
namespace BelowTheStone.Util
{
    public interface IPickableItem<T>
    {
        T Pick();
    }
}
