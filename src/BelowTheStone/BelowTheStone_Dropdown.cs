/*
 * Extends the TextMeshPro dropdown so that pointer entry raises OnHover after the base handler
 * runs, and reports interactability through IsInteractible.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class BelowTheStone_Dropdown : TMP_Dropdown, IBelowTheStone_UI
    {
        public event Action OnHover;
        public bool IsInteractible => IsInteractable();

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            OnHover?.Invoke();
        }
    }
}
