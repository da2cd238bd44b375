/*
 * Forwards back and open-by-name requests, such as those from button events, to the MainMenuUI on
 * this object or an ancestor.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class MenuNavigationHandler : MonoBehaviour
    {
        public void GoBackToPreviousMenu()
        {
            GetComponentInParent<MainMenuUI>().GoBackToPreviousMenu();
        }

        public void OpenMenu(string menuNameID)
        {
            GetComponentInParent<MainMenuUI>().OpenMenu(menuNameID);
        }
    }
}
