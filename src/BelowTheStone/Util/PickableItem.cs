// An entry of a SimpleArrayPicker: the item and the weight of its chance to be picked.
using System;

namespace BelowTheStone.Util
{
    [Serializable]
    public class PickableItem<T> : IWeightValuePair<T>
    {
        public T item;
        public float weight = 1;

        public WeightValuePair<T> ToWeightValuePair()
        {
            return new WeightValuePair<T>(item, weight);
        }
    }
}
