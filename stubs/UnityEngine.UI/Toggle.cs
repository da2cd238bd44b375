// Stand-in for Unity's UnityEngine.UI.Toggle (isOn; a left click on an interactable toggle flips it).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [field: SerializeField] public bool isOn { get; set; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (AcceptsClick(eventData))
            {
                isOn = !isOn;
            }
        }
    }
}
