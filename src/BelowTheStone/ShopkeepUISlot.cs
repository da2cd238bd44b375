/*
 * Displays one shop offer in a slot: the item's image, name, price and stock, with a gold coin
 * animation and highlight effects while the slot is selected. Setting CurrentItem updates the
 * tooltip and redraws the slot. Select records this slot and its item in ShopkeepUI's static
 * fields, scrolls the shop list to it and then highlights it. Purchasability only changes opacity,
 * interactivity and name color.
 */
using BelowTheStone.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class ShopkeepUISlot : MonoBehaviour, IUIInputNavigable
    {
        public ShopItems currentItem;
        [SerializeField] private Transform[] selectedEffects;
        [SerializeField] private SoundEffectGroup selectSound;
        [SerializeField] private ItemStackDisplay outputItemDisplay;
        [SerializeField] private TextMeshProUGUI itemNameText;
        [SerializeField] private TextMeshProUGUI costText;
        [SerializeField] private TextMeshProUGUI totalStockText;
        [SerializeField] private GameObject goldCoinObject;
        [SerializeField] private Sprite goldSprite;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private ItemUiTooltip tooltipMaster;

        public int slotIndex;

        private Animator goldAnimation;
        private bool selected;

        /// <summary>
        /// Runs in the editor when inspector values change, so edits to currentItem show at once.
        /// </summary>
        private void OnValidate()
        {
            UpdateItemDisplay();
        }

        private void Start()
        {
            goldAnimation = goldCoinObject.GetComponent<Animator>();
            // The coin animator stays off until the slot is selected.
            goldAnimation.enabled = false;
        }

        public ShopItems CurrentItem
        {
            get
            {
                return currentItem;
            }
            set
            {
                currentItem = value;
                // An empty item keeps the previous tooltip item type.
                if (currentItem.itemType != null)
                {
                    tooltipMaster.SetItemType(currentItem.itemType);
                }
                UpdateItemDisplay();
            }
        }

        /// <summary>Update all the things</summary>
        public void UpdateItemDisplay()
        {
            // An empty item type means an empty slot: every label stays blank and the item display
            // is hidden.
            bool slotOccupied = currentItem.itemType != null;
            outputItemDisplay.ShowItem(slotOccupied);

            itemNameText.text = string.Empty;
            costText.text = string.Empty;
            totalStockText.text = string.Empty;
            if (slotOccupied) {
                itemNameText.text = (currentItem.itemType.DisplayName) ?? "[invalid recipe output]";
                costText.text = currentItem.goldPrice.ToString();
                // A stock of -1 shows no count.
                if (currentItem.amountShopkeepHas == -1) {
                    totalStockText.text = "";
                } else {
                    totalStockText.text = currentItem.amountShopkeepHas.ToString();
                }

                outputItemDisplay.SetItemImage(currentItem.itemType);
                outputItemDisplay.SetStackSizeText(1);// no stack visuals
            }
        }

        /// <summary>Set selected and update effect</summary>
        public void SetSelected(bool select, bool instant = false)
        {
            selected = select;
            foreach (Transform t in selectedEffects)
            {
                t.gameObject.SetActive(select);
            }
            //if the slot is selected then start the animation, if not then stop it.
            if (select)
            {
                goldAnimation.enabled = true;
                // Replays the current state of layer 0 from normalized time 0, so the coin
                // animation restarts on each selection.
                goldAnimation.Play(goldAnimation.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0);
            }
            else
            {
                goldAnimation.enabled = false;
                // Putting goldSprite back removes whatever frame the stopped animation left on the
                // coin.
                goldCoinObject.GetComponent<Image>().sprite = goldSprite;
            }

            // Sets a static flag on ShopkeepUI for any selection change, including deselection.
            ShopkeepUI.selectedItemChanged = true;
            // instant only suppresses the sound; the effects and the flag still change.
            if (!instant)
            {
                SoundPlayer.PlaySound(selectSound, SoundPlayer.ChannelType.ui);
            }
        }

        public void Select()
        {
            ShopkeepUI.selectedSlot = this;
            ShopkeepUI.selectedItem = currentItem.itemType;
            // This needs a scene object named exactly "Shopkeep UI" that carries ShopkeepUI; the
            // static fields are set before the scroll.
            GameObject.Find("Shopkeep UI").GetComponent<ShopkeepUI>().ScrollToSelected();

            SetSelected(true);
        }

        public void Deselect()
        {
            // Leaves ShopkeepUI.selectedSlot pointing at this slot.
            SetSelected(false);
        }

        public void SetPuchaseable(bool canPurchase)
        {
            // Unpurchasable slots drop to 75% opacity, stop taking input and tint the name light
            // red.
            canvasGroup.alpha = canPurchase ? 1f : 0.75f;
            canvasGroup.interactable = canPurchase;
            itemNameText.color = canPurchase ? Color.white : new Color(0.9400f, 0.4606f, 0.4606f);
        }
    }
}
