/*
 * Extends the UI button so that entering it with the pointer raises OnHover after the base
 * handling runs. Select and Click let other input code drive it, and Click fires the onClick
 * listeners directly, with no pointer event.
 */
using System;
using BelowTheStone.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BelowTheStone
{
    public class BelowTheStone_Button : Button, IBelowTheStone_UI, IUIInputNavigable, IUIInputClickable
    {
        public event Action OnHover;
        public bool IsInteractible => IsInteractable();

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            OnHover?.Invoke();
        }

        public void Select()
        {
            base.Select();
        }

        public void Deselect()
        {

        }

        public void Click()
        {
            onClick.Invoke();
        }
    }
}
