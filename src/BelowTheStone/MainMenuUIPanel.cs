/*
 * Marks an object as a main-menu panel, supplies the title MainMenuUI shows, and, if flagged, asks
 * for the apply button whenever it becomes active.
 */
using UnityEngine;
using System;

using Random = UnityEngine.Random;

namespace BelowTheStone
{
    public class MainMenuUIPanel : MonoBehaviour
    {
        public string MenuTitleName { get { return menuTitleName; } }

        [SerializeField] private string menuTitleName;
        [SerializeField] private bool requestApplyButton = false;


        private void OnEnable()
        {
            if (requestApplyButton)
            {
                MainMenuUI.Current.RequestApplyButton();
            }
        }
    }
}
