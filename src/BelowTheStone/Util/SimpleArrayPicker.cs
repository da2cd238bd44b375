// Picks one of its items at random, each with a chance in proportion to its weight; an empty picker gives nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.Util
{
    [Serializable]
    public class SimpleArrayPicker<T>
    {
        [SerializeField] private List<PickableItem<T>> items = new List<PickableItem<T>>();

        // Running totals of the weights, so cumulativeWeights[i] is the sum of weights 0..i.
        [NonSerialized] private float[] cumulativeWeights;

        public int TotalItems => items.Count;

        // Lets the serializer create the picker of a serialized field.
        private SimpleArrayPicker()
        {
        }

        public SimpleArrayPicker(IEnumerable<IWeightValuePair<T>> entries)
        {
            foreach (IWeightValuePair<T> entry in entries)
                items.Add(entry.ToWeightValuePair());
            RefreshWeights();
        }

        public void RefreshWeights()
        {
            cumulativeWeights = new float[items.Count];
            float total = 0;
            for (int i = 0; i < items.Count; i++)
            {
                total += items[i].weight;
                cumulativeWeights[i] = total;
            }
        }

        public T Pick()
        {
            return Pick(UnityEngine.Random.value);
        }

        public T Pick(System.Random random)
        {
            return Pick((float)random.NextDouble());
        }

        public PickableItem<T> PickItem()
        {
            return PickItem(UnityEngine.Random.value);
        }

        // r01 in [0, 1] chooses the item whose share of the total weight it falls in.
        public PickableItem<T> PickItem(float r01)
        {
            if (items.Count == 0)
                return null;

            float target = r01 * cumulativeWeights[items.Count - 1];
            for (int i = 0; i < items.Count; i++)
            {
                if (target < cumulativeWeights[i])
                    return items[i];
            }
            return items[items.Count - 1];
        }

        private T Pick(float r01)
        {
            PickableItem<T> picked = PickItem(r01);
            return picked != null ? picked.item : default;
        }
    }
}
