/*
 * Answers whether the mouse is over interface elements and whether a world point is within the
 * player's reach, so gameplay clicks can be told apart from UI clicks. Canvas checks raycast
 * through the current EventSystem into shared buffers, layer checks test a 2D physics overlap
 * against the UI layer mask, and IsMouseInteractingWithUI combines both with the reach test. A
 * locked or hidden cursor makes every mouse check report false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelowTheStone
{
    public static class InputUtil
    {
        /// <summary>
        /// Shared buffers reused on every call; RaycastAll clears and refills rrl, and ped is bound
        /// to whichever EventSystem was current when the class was first used.
        /// </summary>
        private static List<RaycastResult> rrl = new List<RaycastResult>();
        private static PointerEventData ped = new PointerEventData(EventSystem.current);

        public static bool IsMouseOverUICanvas()
        {
            if (IsCursorLocked()) return false;
            ped.position = Input.mousePosition;
            EventSystem.current.RaycastAll(ped, rrl);

            for (int i = 0; i < rrl.Count; i++)
            {
                // Only hits whose object carries a CanvasRenderer count as UI; other raycast hits
                // are ignored.
                if (rrl[i].gameObject.GetComponent<CanvasRenderer>() != null)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsMouseOverUILayer(Vector2 mouseWorld)
        {
            if (IsCursorLocked()) return false;

            return Physics2D.OverlapPoint(mouseWorld, PhysUtil.UILayerMask) != null;
        }

        public static bool IsInInteractionRange(Vector3 position, float extraRange = 0f)
        {
            // Distance includes any z difference. Example: with interactRange 4 and extraRange 1,
            // a point 4.8 units away is in range.
            return (PlayerObject.Client.transform.position - position).magnitude <= BelowTheStoneMainLogic.interactRange + extraRange;
        }

        public static bool IsInCloseInteractionRange(Vector3 position)
        {
            return (PlayerObject.Client.transform.position - position).magnitude <= BelowTheStoneMainLogic.interactRange / 2;
        }

        /// <summary>
        /// Returns true if the mouse overlaps the UI Canvas, or if, without such an overlap,<br/>
        /// we're within the interaction range and over a UI layer.
        /// </summary>
        /// <returns></returns>
        public static bool IsMouseInteractingWithUI()
        {
            if (IsCursorLocked()) return false;

            Vector2 mouseWorld = CameraUtil.GetMouseInWorld();

            bool inInteractRange = IsInInteractionRange(mouseWorld);
            bool overUILayer = IsMouseOverUILayer(mouseWorld);
            bool overUICanvas = IsMouseOverUICanvas();

            bool cond1, cond2;

            // Together this is overUICanvas || (inInteractRange && overUILayer): UI-layer
            // colliders count only within reach, while canvas elements count at any distance.
            cond1 = !overUICanvas && inInteractRange && overUILayer;
            cond2 = overUICanvas;

            return cond1 || cond2;
        }

        private static bool IsCursorLocked()
        {
            return Cursor.lockState == CursorLockMode.Locked || !Cursor.visible;
        }
    }
}
