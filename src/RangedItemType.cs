/*
 * Declares an item type that adds nothing to ItemType.
 */
using UnityEngine;

public class RangedItemType : ItemType
{
    
}
