/*
 * Binds the first ten children to main inventory slots 0 to 9 at Start, refreshes their item
 * display every frame, and plays the show or hide animation while tracking Shown.
 */
using System.Collections.Generic;
using BelowTheStone.InventorySystem;
using UnityEngine;

namespace BelowTheStone {
    public class PlayerHotbarUI : MonoBehaviour {
        [Header("Player Hotbar UI")]
        [SerializeField]
        Animator animator;

        List<InventoryUISlot> hotbarSlots = new List<InventoryUISlot>(10);

        public bool Shown { get; private set; } = true;

        [SerializeField]
        [HookRef]
        private ChildObjectList childList;

        /// <summary>
        /// Requires at least ten entries in childList; the hotbar slot order follows the child
        /// order.
        /// </summary>
        void Start() {
            
            for (int i = 0; i < 10; i++) {
                InventoryUISlot hotbarSlot = childList.ChildList[i].GetComponent<InventoryUISlot>();
                hotbarSlots.Add(hotbarSlot);
                hotbarSlot.CurrentSlot = Game.SessionData.PlayerInventory.MainInventory.GetSlot(i);
            }
        }
        
        void Update()
        {
            // Redraws every slot each frame, so inventory changes show without any notification.
            foreach (InventoryUISlot slot in hotbarSlots) {
                slot.UpdateItemDisplay();
            }
        }

        public void Show() {
            animator.Play("show");
            Shown = true;
        }

        public void Hide() {
            animator.Play("hide");
            Shown = false;
        }
    }
}
