// A HUD region; Interaction is true while the pointer is over one, so world clicks there are ignored.
using UnityEngine;
using UnityEngine.EventSystems;

public class HudInteractionArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public static bool Interaction { get; private set; }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Interaction = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Interaction = false;
    }

    private void OnDisable()
    {
        Interaction = false;
    }
}
