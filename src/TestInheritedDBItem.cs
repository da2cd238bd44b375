/*
 * Database element subclass made only of sample serialized fields, such as text, vectors, a
 * texture, picker-annotated element fields and a typed element reference, with no behavior of its
 * own.
 */
using UnityEngine;
using BelowTheStone.NewDatabase;

public class TestInheritedDBItem : DatabaseElement
{
	[TextArea(3, 6)]
	public string description;
	public Vector2 someCoolPosition;
	public int someOtherNumber;
	[HeaderAttribute("Special Data For Special Item")]
	public float someNumber = 51.96327F;

	[ElementPicker("Item")]
	public DatabaseElement databaseItem;

	[ElementPicker("Item")]
	public TestInheritedDBItem databaseTestItem;

	public Texture2D testTexture;
	public ItemType[] testItems;

	[ElementPicker("SpecialItem")]
	public ElementReference<TestInheritedDBItem> testReference;
}
