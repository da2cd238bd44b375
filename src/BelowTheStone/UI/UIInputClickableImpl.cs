/*
 * Implements IUIInputClickable by invoking onClick on the Button that Awake fetched from the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone.UI
{
    public class UIInputClickableImpl : MonoBehaviour, IUIInputClickable
    {
        private Button button;

        private void Awake()
        {
            button = GetComponent<Button>();  
        }

        public void Click()
        {
            button?.onClick.Invoke();
        }
    }
}
