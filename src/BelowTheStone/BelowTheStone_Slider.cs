/*
 * Extends the UI slider with two events, each raised after the base handler runs: OnHover on
 * pointer entry and OnRelease on pointer up. Select passes through to the base selection, so a
 * selected slider takes keyboard or controller input.
 */
using System;
using BelowTheStone.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class BelowTheStone_Slider : Slider, IBelowTheStone_UI, IUIInputNavigable, IUIInputClickable
    {
        public event Action OnHover;
        public event Action OnRelease;
        public bool IsInteractible => IsInteractable();

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            OnHover?.Invoke();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            OnRelease?.Invoke();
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
            //If the slider is selected, Keyboard/Controller/Left-Right lets you control the slider
        }
    }
}
