// A piece of data an entity carries in its EntityProperties; Clone gives each entity its own copy.
namespace BelowTheStone
{
    public interface IEntityProperty
    {
        IEntityProperty Clone();
    }
}
