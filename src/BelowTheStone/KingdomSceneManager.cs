/*
 * Shows a congratulations message box three seconds after the kingdom scene starts, the first time
 * the session reaches exactly one successful embark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone
{
    public class KingdomSceneManager : MonoBehaviour
    {
        [Multiline] public string welcomeBackToKingdomMessage;
        
        /// <summary>
        /// Static, so it survives kingdom scene reloads and the popup appears at most once per run.
        /// </summary>
        static private bool congratsPopupShown;
        
        // Start is called before the first frame update
        IEnumerator Start()
        {
            if (congratsPopupShown == false && Game.SessionData.TotalSuccessfulEmbarks == 1)
            {
                yield return new WaitForSeconds(3.0f);
                // Set before the box is shown, so a reload while it is open does not queue
                // another.
                congratsPopupShown = true;
                MessageBox.ShowMessage("Congratuations!",
                    welcomeBackToKingdomMessage, null, true);
            }
            
        }

        /// <summary>
        /// Shows the same popup without checking any conditions.
        /// </summary>
        void TestMessage()
        {
            MessageBox.ShowMessage("Congratuations!",
                welcomeBackToKingdomMessage, null, true);
        }
    }
}
