/*
 * Bundles UI input configuration: a map from each navigable element to its navigation entries, the
 * element selected first, whether the cursor warps on navigation, and a list of UI input actions.
 * The collection properties return the stored references, so changes a caller makes to them change
 * this definition.
 */
using System.Collections.Generic;
using UnityEngine;


namespace BelowTheStone.UI
{
    [System.Serializable]
    public class UIInputDefinition
    {
        public Dictionary<IUIInputNavigable, List<UIInputNavigation>> NavigationMap => navigationMap;
        /// <summary>
        /// This is the only property with a setter. The other values are fixed by the constructor.
        /// </summary>
        public IUIInputNavigable FirstSelectedObject { get; set; }
        public bool WarpCursorOnNavigation => warpCursorOnNavigation;
        public List<UIInputAction> UIInputActions => uiInputActions;

        [SerializeField] private Dictionary<IUIInputNavigable, List<UIInputNavigation>> navigationMap;
        [SerializeField] private bool warpCursorOnNavigation;
        [SerializeField] private List<UIInputAction> uiInputActions;

        /// <summary>
        /// This overload leaves warpCursorOnNavigation false and otherwise matches the
        /// four-argument constructor.
        /// </summary>
        public UIInputDefinition (Dictionary<IUIInputNavigable, List<UIInputNavigation>> navigationMap,
                                    IUIInputNavigable firstSelectedObject,
                                    List<UIInputAction> uiInputActions)
        {
            this.navigationMap = navigationMap;
            this.FirstSelectedObject = firstSelectedObject;
            this.warpCursorOnNavigation = false;
            this.uiInputActions = uiInputActions;
        }

        public UIInputDefinition (Dictionary<IUIInputNavigable, List<UIInputNavigation>> navigationMap,
                                    IUIInputNavigable firstSelectedObject,
                                    bool warpCursorOnNavigation,
                                    List<UIInputAction> uiInputActions)
        {
            this.navigationMap = navigationMap;
            this.FirstSelectedObject = firstSelectedObject;
            this.warpCursorOnNavigation = warpCursorOnNavigation;
            this.uiInputActions = uiInputActions;
        }
    }
}
