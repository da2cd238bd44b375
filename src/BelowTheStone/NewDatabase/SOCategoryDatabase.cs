/*
 * Builds a two-level index over database elements, mapping a category name to an SOCategoryList
 * that maps nameID to the element. Init rebuilds it from scratch, and Get and GetCategory read it
 * through plain indexers, so an unknown category or nameID throws KeyNotFoundException instead of
 * returning null.
 */
using System.Collections.Generic;

namespace BelowTheStone.NewDatabase
{
    public class SOCategoryDatabase
    {
        private SortedList<string, SOCategoryList> categoryList = new SortedList<string, SOCategoryList>();

        public SortedList<string, SOCategoryList> CategoryList => categoryList;

        public void Init(IEnumerable<DatabaseElement> allElements)
        {
            categoryList.Clear();
            foreach (DatabaseElement e in allElements)
            {
                // Elements with an empty category or nameID are skipped and cannot be looked up.
                if (e.Category != "" && e.NameID != "")
                {
                    // Creates the category list the first time a category is seen.
                    SOCategoryList dict = categoryList.GetValidated(e.Category);

                    // First element wins: a later element with the same category and nameID is
                    // silently dropped.
                    if (!dict.TryGetValue(e.NameID, out _))
                    {
                        dict.Add(e.NameID, e);
                    }
                }
            }
        }

        public DatabaseElement Get(string category, string nameID)
        {
            return categoryList[category][nameID];
        }

        public SOCategoryList GetCategory(string category) => categoryList[category];
    }

    internal static class DictionaryExtension
    {
        /// <summary>
        /// Returns the value for key, inserting and returning a new TValue when the key is absent;
        /// the new() constraint is what SOCategoryList's parameterless constructor satisfies.
        /// </summary>
        public static TValue GetValidated<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
            where TValue : new()
        {
            if (!dict.TryGetValue(key, out var ret))
            {
                ret = new TValue();
                dict.Add(key, ret);
            }
            return ret;
        }
    }

    public class SOCategoryList : SortedList<string, DatabaseElement>
    {

    }
}
