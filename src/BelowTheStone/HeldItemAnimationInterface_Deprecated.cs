/*
 * Runs every frame, in edit mode too, pushing itemVisible onto the held-item container, both hand
 * renderers and the equipped item's renderers, skipping the last when nothing is equipped.
 */
using UnityEngine;

namespace BelowTheStone
{
    [ExecuteAlways]
    public class HeldItemAnimationInterface_Deprecated : MonoBehaviour
    {
        public GameObject HeldItemContainer;
        public SpriteRenderer leftHandRenderer;
        public SpriteRenderer rightHandRenderer;
        public ItemEquipper itemEquipper;
        public bool itemVisible = false;

        void Update ()
        {
            HeldItemContainer.SetActive(itemVisible);
            leftHandRenderer.enabled = itemVisible;
            rightHandRenderer.enabled = itemVisible;

            itemEquipper.EquippedItem?.EnableRenderers(itemVisible);
        }
    }
}
