// A PickableItem made from a value and the weight of its chance to be picked.
using System;

namespace BelowTheStone.Util
{
    [Serializable]
    public class WeightValuePair<T> : PickableItem<T>
    {
        public WeightValuePair(T value, float weight)
        {
            item = value;
            this.weight = weight;
        }
    }
}
