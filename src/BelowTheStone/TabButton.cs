/*
 * One tab in a tab bar: pointer clicks, enters and exits are forwarded to its TabButtonBehaviour,
 * which decides the selection and calls back Select or Deselect. When isAnimated, Animator bools
 * give the highlighted, normal and pressed looks, and isPressed keeps hovering from overriding the
 * pressed look.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace BelowTheStone
{
    public class TabButton : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
    {
        [SerializeField] private TabButtonBehaviour tabButtonBehaviour;
        [SerializeField] private Animator animator;
        [SerializeField] private bool isAnimated;

        public Crafting.CraftingRecipe.CraftRecipeCategory itemType;

        private bool isPressed = false;

        [SerializeField] private UnityEvent onTabSelected;
        [SerializeField] private UnityEvent onTabDeselected;

        

        public void OnPointerClick(PointerEventData eventData)
        {
            tabButtonBehaviour.OnTabSelected(this);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (isAnimated && !isPressed)
            {
                animator.SetBool("Highlighted", true);
            }

            tabButtonBehaviour.OnTabEnter(this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (isAnimated && !isPressed)
            {
                animator.SetBool("Normal", true);
            }

            tabButtonBehaviour.OnTabExit(this);
        }

        private void OnEnable()
        {
            isPressed = false;

            // Replaces any serialized animator with the one on this GameObject, so an animated tab
            // needs its own Animator.
            if (isAnimated)
                animator = GetComponent<Animator>();
        }

        public void Select()
        {
            // Sets the Pressed bool only on the first Select, but onTabSelected fires on every
            // call, including reselecting the same tab.
            if(isAnimated && !isPressed)
            {
                animator.SetBool("Pressed", true);
                isPressed = true;
            }
            onTabSelected?.Invoke();
        }

        public void Deselect()
        {
            // Cleared before the animator update so hover animations work again afterwards.
            isPressed = false;
            
            if(isAnimated)
            {
                animator.SetBool("Normal", true);
            }

            onTabDeselected?.Invoke();
        }
    }
}
