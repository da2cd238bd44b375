/*
 * Lets a Unity Selectable be used as a navigation target: Select forwards to the component found
 * in Awake, and Deselect does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelowTheStone.UI {
public class UIInputNavigableImpl : MonoBehaviour, IUIInputNavigable
{
    private Selectable selectable;

    private void Awake() { selectable = GetComponent<Selectable>(); }

    public void Select() {
        selectable?.Select();
    }

    public void Deselect() {
    }

}
}
