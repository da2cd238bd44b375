/*
 * Gives the copy its own dictionary, so adding or removing entries on one never affects the other;
 * values stay shared.
 */
using System.Collections.Generic;

namespace BelowTheStone
{
    public class ItemAttributes
    {
        Dictionary<string, object> attribites;

        public ItemAttributes Copy()
        {
            ItemAttributes copy = (ItemAttributes)MemberwiseClone();
            copy.attribites = new Dictionary<string, object>(attribites);
            return copy;
        }
    }
}
