/*
 * Coordinates a group of TabButtons so that one is selected at a time, or none when toggleable.
 * Clicks arrive through OnTabSelected from each TabButton, and the TabLeft and TabRight input
 * actions step through tabButtonsCollection in list order; the chosen tab is told to Select and
 * the previous one to Deselect. In toggleable mode, clicking the selected tab clears the selection
 * and fires onNoneSelected, and the last selection becomes the default the next time the object is
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace BelowTheStone
{
    /// <summary>
    /// One for all the buttons
    /// </summary>
    public class TabButtonBehaviour : MonoBehaviour
    {
        /// <summary>
        /// When true, stepping past either end of the list wraps to the other end.
        /// </summary>
        public bool circular = true;
        private bool noTabsActive = true;

        [SerializeField] private List<TabButton> tabButtonsCollection;
        [SerializeField] private TabButton selectedTab;
        [SerializeField] private TabButton defaultButton;
        [SerializeField] private GameObject PageToReload;

        public UnityEvent onNoneSelected;

        // Should we let the user toggle tabs off?
        public bool toggleable;

        private bool init = false;

        public void OnEnable()
        {
            // Clearing first keeps OnTabSelected from treating the default as a second click that
            // toggles it off.
            if (toggleable && selectedTab == defaultButton)
                selectedTab = null;

            OnTabSelected(defaultButton);

            selectedTab = defaultButton;

            ResetTabs();
        }

        public void OnDisable()
        {
            if (toggleable && selectedTab != null)
            {
                // Remembers the last selection so the next OnEnable reopens on it.
                defaultButton = selectedTab;
            }
        }

        private void Update()
        {
            if(BelowTheStoneMainLogic.UIActions.TabRight.WasPerformedThisFrame())
            {
                TabButton buttonToSelect = null;
                // With three tabs, a selection at index 2 moves to index 0 when circular and stays
                // put otherwise; if selectedTab is not in the list, nothing is selected.
                for (int i = 0; i < tabButtonsCollection.Count; i++)
                {
                    if (tabButtonsCollection[i] == selectedTab)
                    {
                        if (i < tabButtonsCollection.Count - 1)
                        {
                            buttonToSelect = tabButtonsCollection[i + 1];
                        }
                        else if (circular)
                        {
                            buttonToSelect = tabButtonsCollection[0];
                        }
                    }

                }

                if (buttonToSelect != null)
                {
                    OnTabSelected(buttonToSelect);
                }
            } else if (BelowTheStoneMainLogic.UIActions.TabLeft.WasPerformedThisFrame())
            {
                TabButton buttonToSelect = null;
                for (int i = 0; i < tabButtonsCollection.Count; i++)
                {
                    if (tabButtonsCollection[i] == selectedTab)
                    {
                        // Mirror of the right step: index 0 wraps to the last tab only when
                        // circular.
                        if (i > 0)
                        {
                            buttonToSelect = tabButtonsCollection[i - 1];
                        }
                        else if (circular)
                        {
                            buttonToSelect = tabButtonsCollection[tabButtonsCollection.Count - 1];
                        }
                    }

                }

                if (buttonToSelect != null)
                {
                    OnTabSelected(buttonToSelect);
                }
            }
        }


        public void OnTabEnter(TabButton button)
        {
            ResetTabs();
        }

        public void OnTabExit(TabButton button)
        {
            ResetTabs();
        }

        public void OnTabSelected(TabButton button)
        {
            // Non-toggleable: the previous tab is deselected only when a different one is chosen,
            // so reselecting calls Select again without a Deselect. Toggleable: the previous tab
            // is always deselected, even when it is the one clicked.
            if(!toggleable && selectedTab != null && selectedTab != button)
            {
                selectedTab.Deselect();
            } else if(toggleable && selectedTab != null)
            {
                selectedTab.Deselect();
            }

            // A second click on the selected tab in toggleable mode leaves nothing selected.
            if (toggleable && selectedTab == button)
            {
                selectedTab = null;
                noTabsActive = true;
                ResetTabs();

                // ResetTabs cannot clear noTabsActive here because selectedTab is null, so
                // SelectNone runs and onNoneSelected fires.
                if(noTabsActive)
                {
                    noTabsActive = false;
                    SelectNone();
                }
            }
            else
            {
                selectedTab = button;
                selectedTab.Select();

                ResetTabs();
             

                // Reactivates the page tied to the tab bar after each selection.
                if (PageToReload != null)
                    PageToReload.SetActive(true);
            }

        }

        /// <summary>
        /// Sets noTabsActive to false when the selected tab is in tabButtonsCollection; it does not
        /// set the flag to true.
        /// </summary>
        public void ResetTabs()
        {
            foreach (TabButton button in tabButtonsCollection)
            {
                if(selectedTab != null)
                {
                    if (button == selectedTab)
                    {
                        noTabsActive = false;
                    }
                }
                
            }
        }

        public void SelectNone()
        {
            onNoneSelected?.Invoke();
        }
    }
}
