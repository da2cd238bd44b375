// Something that can be given to a weighted picker as a value with a weight.
namespace BelowTheStone.Util
{
    public interface IWeightValuePair<T>
    {
        WeightValuePair<T> ToWeightValuePair();
    }
}
