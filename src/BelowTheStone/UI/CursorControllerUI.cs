/*
 * Drives the on-screen cursor. It keeps a slot display bound to the player's cursor inventory
 * slot, moves itself to the mouse each frame, and places the item tooltip so it stays inside the
 * canvas. A static instance, set in Awake and OnEnable and cleared in OnDisable, exposes the item
 * transform to other code. In OnGUI the tooltip switches to the left anchor when the bounds rect
 * passes the canvas's right edge. It sits lower near the top of the viewport and is lifted when
 * the bounds' bottom comes within 32 units of the canvas bottom.
 */
using BelowTheStone.InventorySystem;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelowTheStone.UI
{
    public class CursorControllerUI : MonoBehaviour
    {
        public static Transform ItemTransform
        {
            get
            {
                // Returns null while no controller is enabled.
                if (instance == null)
                    return null;

                return instance.itemTransform;
            }
        }
        static CursorControllerUI instance;

        private InventoryUISlot cursorSlotUI;
        List<RaycastResult> uiResults = new List<RaycastResult>(16);

        public TextMeshProUGUI itemDesc;
        public GameObject itemTooltipObject;
        public Transform tooltipRightAnchor;
        public Transform tooltipLeftAnchor;

        public Transform itemTransform;
        public RectTransform tooltipBoundsRect;

        private RectTransform canvasRectTransform;

        private void OnEnable()
        {
            instance = this;
        }

        private void OnDisable()
        {
            instance = null;
        }

        private void Awake()
        {
            instance = this;
            cursorSlotUI = GetComponent<InventoryUISlot>();
            // The root transform is cast to RectTransform, and the cast throws if the root is not
            // one.
            canvasRectTransform = (RectTransform)transform.root;
        }

        private void Start()
        {
            cursorSlotUI.CurrentSlot = PlayerObject.Client.PlayerInventory.CursorSlot;
        }

        void Update()
        {
            cursorSlotUI.UpdateItemDisplay();
        }

        private void OnGUI()
        {
            // Check the current tooltip position in the canvas
            (itemTooltipObject.transform as RectTransform).pivot = new Vector2(0, 1);
            itemTooltipObject.transform.position = tooltipRightAnchor.position;

            // rect.max is the bounds' top-right corner in local space. tooltipMax is the
            // bottom-right corner (xMax, yMin) despite its name.
            var localBounds = tooltipBoundsRect.rect.max;
            var tooltipMax = new Vector2(tooltipBoundsRect.rect.xMax, tooltipBoundsRect.rect.yMin);

            var worldMax = tooltipBoundsRect.localToWorldMatrix.MultiplyPoint(localBounds);
            var world2Max = tooltipBoundsRect.localToWorldMatrix.MultiplyPoint(tooltipMax);

            var cMin = canvasRectTransform.localToWorldMatrix.MultiplyPoint(canvasRectTransform.rect.min);
            var cMax = canvasRectTransform.localToWorldMatrix.MultiplyPoint(canvasRectTransform.rect.max);

            // Only the right edge is tested. The left placement uses pivot (1, 1), so the tooltip
            // hangs leftward and down from that anchor.
            if (worldMax.x > cMax.x)
            {
                (itemTooltipObject.transform as RectTransform).pivot = new Vector2(1, 1);
                itemTooltipObject.transform.position = tooltipLeftAnchor.position;
            }
            else
            {
                (itemTooltipObject.transform as RectTransform).pivot = new Vector2(0, 1);
                itemTooltipObject.transform.position = tooltipRightAnchor.position;
            }

            var localMousePos = Input.mousePosition;
            var viewportPos = Camera.main.ScreenToViewportPoint(localMousePos);

            RectTransform rect = (itemTooltipObject.transform as RectTransform);

            // Within the top 5% of the viewport the anchored y is -10, and 15 elsewhere. This uses
            // Camera.main, so a main camera must exist.
            if (viewportPos.y > 0.95f)
            {
                rect.anchoredPosition = new Vector3(rect.anchoredPosition.x, -10f, 0f);
            } else
            {
                rect.anchoredPosition = new Vector3(rect.anchoredPosition.x, 15f, 0f);
            }
            
            


            // Keep the tooltip above the bottom edge of the canvas
            
            
            float vertOffset = Mathf.Max(cMin.y - world2Max.y + 32f, 0);
            // Example: a canvas bottom at y=0 and a bounds bottom at y=10 give 0 - 10 + 32 = 22,
            // lifting the tooltip 22 units. A bounds bottom at 32 or higher gives 0 and no lift.
            itemTooltipObject.transform.position += new Vector3(0, vertOffset, 0);
        }

        private void LateUpdate()
        {
            // Runs after all Update calls so the cursor object takes the mouse's final screen
            // position for the frame.
            transform.position = Input.mousePosition;
        }
    }
}
