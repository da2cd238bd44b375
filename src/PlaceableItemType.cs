/*
 * Item type for placeables that reports a fixed stats string.
 */
using UnityEngine;

	public class PlaceableItemType : ItemType
	{
		
		//UI display of item stats
		public override string Stats => "Nothing for now";
}
