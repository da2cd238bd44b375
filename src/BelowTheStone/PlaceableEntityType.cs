/*
 * Entity type for objects the player can place. It holds the allowed zone, reach distance, grid
 * snapping and a water rule. It also holds per-face wall settings (sprite, offset, flip) and floor
 * placement settings (sprite, offset, sorting layer). Each setting is exposed through a read-only
 * property with no further logic.
 */
using UnityEngine;

namespace BelowTheStone {
	[CreateAssetMenu(fileName = "Placeable Entity", menuName = "Below The Stone/Placeable Entity", order = 1)]
	public class PlaceableEntityType : EntityType {

		[Header("Placeable Properties")]
		#region PlaceableEntityTypeFields
		[SerializeField] private PlaceableZone placeableZone;
		/// <summary>
		/// Default reach of 1.5, read through PlaceDistance.
		/// </summary>
		[SerializeField] private float placeDistance = 1.5f;
		[SerializeField] private bool snapToGrid = false;
		[SerializeField] private bool allowPlaceInWater = false;



		[Header("Wall Placement Settings")]
		[SerializeField] private Sprite northFaceSprite;
		[SerializeField] private Vector2 northFaceOffset;
		[SerializeField] private bool northFaceSpriteFlipY;

		[SerializeField] private Sprite southFaceSprite;
		[SerializeField] private Vector2 southFaceOffset;
		[SerializeField] private bool southFaceSpriteFlipY;

		[SerializeField] private Sprite eastFaceSprite;
		[SerializeField] private Vector2 eastFaceOffset;
		[SerializeField] private bool eastFaceSpriteFlipX;

		[SerializeField] private Sprite westFaceSprite;
		[SerializeField] private Vector2 westFaceOffset;
		[SerializeField] private bool westFaceSpriteFlipX;

		[SerializeField] private bool fillFacesRandomly;
		/// <summary>
		/// Unity sorting layers are matched by name, so this string and floorSortingLayer must name
		/// layers defined in the project.
		/// </summary>
		[SerializeField] private string wallSortingLayer;

		[Header("Floor Placement Settings")]
		[SerializeField] private Sprite floorPlacementSprite;
		[SerializeField] private Vector2 floorPlacementOffset;
		[SerializeField] private string floorSortingLayer;
		#endregion

		public PlaceableZone PlaceableZone {
			get { return placeableZone; }
		}

		public float PlaceDistance {
			get { return placeDistance; }
		}

		public bool SnapToGrid => snapToGrid;

		public bool AllowPlaceInWater => allowPlaceInWater;

		public Sprite NorthFaceSprite => northFaceSprite;
		public Vector2 NorthFaceOffset => northFaceOffset;
		public bool NorthFaceSpriteFlipY => northFaceSpriteFlipY;

		public Sprite SouthFaceSprite => southFaceSprite;
		public Vector2 SouthFaceOffset => southFaceOffset;
		public bool SouthFaceSpriteFlipY => southFaceSpriteFlipY;

		public Sprite EastFaceSprite => eastFaceSprite;
		public Vector2 EastFaceOffset => eastFaceOffset;
		public bool EastFaceSpriteFlipX => eastFaceSpriteFlipX;

		public Sprite WestFaceSprite => westFaceSprite;
		public Vector2 WestFaceOffset => westFaceOffset;
		public bool WestFaceSpriteFlipX => westFaceSpriteFlipX;

		public bool FillFacesRandomly => fillFacesRandomly;

		public string WallSortingLayer => wallSortingLayer;

		public Sprite FloorPlacementSprite => floorPlacementSprite;

		public Vector2 FloorPlacementOffset => floorPlacementOffset;

		public string FloorSortingLayer => floorSortingLayer;
	}
}
