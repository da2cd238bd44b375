// Picks one of its sources at random by weight and returns what that source produces.
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.Util
{
    public class ArrayPicker<T>
    {
        private readonly List<IPickableItem<T>> sources = new List<IPickableItem<T>>();
        /// <summary>
        /// Running totals. For example, weights 2 and 3 are stored as 2 and 5, so each source owns
        /// the span between the previous total and its own.
        /// </summary>
        private readonly List<float> cumulativeWeights = new List<float>();

        public void AddItem(IPickableItem<T> source, float weight)
        {
            float total = cumulativeWeights.Count > 0 ? cumulativeWeights[cumulativeWeights.Count - 1] : 0;
            sources.Add(source);
            cumulativeWeights.Add(total + weight);
        }

        public T Pick()
        {
            if (sources.Count == 0)
                return default;

            // With totals 2 and 5, a target of 1.4 picks source 0 and 4 picks source 1. The loop
            // stops before the last source, so a target at the full total still lands on the last
            // source.
            float target = Random.value * cumulativeWeights[cumulativeWeights.Count - 1];
            for (int i = 0; i < sources.Count - 1; i++)
            {
                if (target < cumulativeWeights[i])
                    return sources[i].Pick();
            }
            return sources[sources.Count - 1].Pick();
        }
    }
}
