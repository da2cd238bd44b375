/*
 * Picks the cursor icon each frame: the grab icon while the cursor slot holds items, otherwise the
 * normal icon, unless a slot asks for a quick-swap icon.
 */
using BelowTheStone.InventorySystem;
using static CursorDefines;

namespace BelowTheStone {
    public class CursorScript : Singleton<CursorScript>
    {
        private CursorType currentCursorIcon;
        private bool quickSwapMode = false;

        public void Update()
        {
            quickSwapMode = false; // this will be set in LateUpdate() if we are quick-swapping
            if (!quickSwapMode)
            {
                currentCursorIcon = PlayerInventory.ClientCursorSlot.IsEmpty ? CursorType.normal : CursorType.grab;
            }
            CursorDefines.SetCursor(currentCursorIcon);
        }
        /// <summary>
        /// Called from a slot's LateUpdate, which runs after every Update, so the requested icon
        /// replaces the one Update set for the rest of that frame.
        /// </summary>
        public void RequestQuickSwapIcon(CursorType quickSwapIcon)
        {
            quickSwapMode = true;
            currentCursorIcon = quickSwapIcon;
            CursorDefines.SetCursor(currentCursorIcon);
        }
    }
}
