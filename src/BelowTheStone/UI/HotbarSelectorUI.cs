/*
 * Moves a selector graphic onto the selected hotbar slot and tints it by whether the player's
 * ItemEquipper allows equipping. With [ExecuteAlways] it also runs in edit mode, where OnValidate
 * and Update reposition it from the inspector index. In play mode Update polls for the client
 * player until one is found. OnPlayerInit then caches the player's inventory script and equipper
 * and registers this selector on the inventory. During the OnGUI layout pass the index is copied
 * from the inventory's HotbarSelection.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone.UI
{
    [ExecuteAlways]
    public class HotbarSelectorUI : MonoBehaviour
    {
        [SerializeField] private GameObject hotbarSelector;
        [SerializeField] private GameObject hotbarSlotsContainer;
        [SerializeField] private PlayerInventoryScript invController;
        [SerializeField] private Color normalSelectorColor;
        [SerializeField] private Color disabledSelectorColor;
        /// <summary>
        /// Range limits inspector edits to 0..9. GetChild throws if the container has fewer than
        /// index + 1 children.
        /// </summary>
        [Range(0, 9)] public int SelectedSlotIndex;

        private Image selectorSpriteRenderer;
        private ItemEquipper playerEquipper;
        private PlayerObject currentPlayer;

        public bool FoundPlayer => currentPlayer != null;

        private void Awake ()
        {
            selectorSpriteRenderer = GetComponent<Image>();
        }

        void Start()
        {
            // The player controller is not going to exist at Awake() of this class
        }

        private void OnPlayerInit ()
        {
            // Replaces any inventory script assigned in the inspector with the found player's.
            invController = currentPlayer.PlayerInventoryScript;
            playerEquipper = currentPlayer.GetComponent<ItemEquipper>();

            // Only register the selector if the player is assigned and has an inventory.
            if (invController && invController.PlayerInventory != null)
            {
                invController.PlayerInventory.hotbarSelector = this;
            }
        }
        
        private void OnGUI ()
        {
            // Update during the layout pass
            if (Event.current.type == EventType.Layout)
            {
                if (Application.isPlaying && FoundPlayer && invController && invController.PlayerInventory != null)
                {
                    SelectedSlotIndex = invController.PlayerInventory.HotbarSelection;
                }

                UpdateHotBarSelector(SelectedSlotIndex);
            }
        }

        private void Update()
        {
            // PlayerObject.Client is read on every frame until it is non-null, and OnPlayerInit
            // runs on the frame it is found.
            if (currentPlayer == null)
            {
                currentPlayer = PlayerObject.Client;
                if (currentPlayer != null)
                    OnPlayerInit();
            }

            UpdateHotBarSelector(SelectedSlotIndex);
        }

        private void OnValidate ()
        {
            UpdateHotBarSelector(SelectedSlotIndex);
        }

        private void UpdateHotBarSelector (int index)
        {
            // Nothing moves or changes color until a player has been found.
            if (FoundPlayer && hotbarSlotsContainer)
            {
                // With no ItemEquipper on the player, equipping counts as allowed and the normal
                // color is used.
                bool equippingIsAllowed = playerEquipper?.EquipUpdatingEnabled ?? true;
                selectorSpriteRenderer.color = equippingIsAllowed ? normalSelectorColor : disabledSelectorColor;

                var newSlot = hotbarSlotsContainer.transform.GetChild(index);
                // Takes x and y from the slot but keeps the selector's own z.
                hotbarSelector.transform.position = new Vector3(newSlot.position.x, newSlot.position.y, hotbarSelector.transform.position.z);
            }
        }
    }
}
