using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Assertions;
using UnityEngine;
using UnityEngine.UI;
using BelowTheStone.InventorySystem;
using BelowTheStone.UI;

namespace BelowTheStone
{
    /// <summary>
    /// UI for the shop keeps that you can buy and sell things from
    /// </summary>
    public class ShopkeepUI : MonoBehaviour
    {
        [Header("Shopkeep UI")]
        [SerializeField] private List<ShopkeepUISlot> shopkeepSlots;
        [SerializeField] private List<ShopItems> shopKeepStartingInventory;
        [Tooltip("The sell price is a percent value of global gold price set in the ItemType")]
        [SerializeField] private float shopSellRatio;
        [SerializeField] private Window window;
        [SerializeField] private ScrollRect scrollRect;
        private ScrollRectAutoScroller scrollRectAutoScroller;
        [SerializeField] private ItemStackDisplay selectedStackDisplay;
        [SerializeField] private Image selectedItemWhiteFx;
        [SerializeField] private List<UIInputAction> buyingUIInputActions;
        [SerializeField] private List<UIInputAction> sellingUIInputActions;
        
        [Header("Buy/Sell Plate Animation")]
        [SerializeField] private RectTransform itemPreviewRect;
        [SerializeField] private SoundEffectGroup purchaseSound;

        [SerializeField] private TextMeshProUGUI quoteLabel;
        [SerializeField] private TextMeshProUGUI costTotalText;
        [SerializeField] private TextMeshProUGUI selectedStockCount;

        public static ShopkeepUISlot selectedSlot = null;

        [SerializeField] private TextAsset welcomeQuoteAsset;
        
        static bool isShopActive = false;

        [SerializeField] private Transform slotPrefab;
        [SerializeField] private GameObject instanceLocation;

        public static ItemType selectedItem;

        [NonSerialized] public static bool selectedItemChanged = false;

        private int specifiedItemAmount = 1;

        private List<ItemType> validPurchase = new List<ItemType>(64);
        private List<ItemType> invalidPurchase = new List<ItemType>(64);

        // Another copy of the shopKeepStartingInventory list but with static members for ref from other scripts
        static private List<ShopItems> startingStockReference = new List<ShopItems>(64);
        static private List<ShopItems> currentStockInfo = new List<ShopItems>(64);

        string[] generatedWelcomeQuotes;

        private void Awake()
        {
            scrollRectAutoScroller = scrollRect.GetComponent<ScrollRectAutoScroller>();
            generatedWelcomeQuotes = BtsUtil.ConvertSpecialStringListFileToStringArray(welcomeQuoteAsset);
        }

        private void Start()
        {
            // Load the shop items and any overrides
            currentStockInfo.Clear();

            foreach (var item in shopKeepStartingInventory)
            {
                startingStockReference.Add(item);

                float rand = UnityEngine.Random.Range(0f, 1f);

                if (rand <= item.percentChance)
                {
                    currentStockInfo.Add(item);
                }
            }

            ShopkeepItemSell.Current.SetShopSellRatio(shopSellRatio);
        }

        private void OnValidate()
        {
            ValidateSlotList();
        }

        public void OnShow()
        {
            selectedItem = null;
            selectedStackDisplay.SetItemImage(selectedItem);
            isShopActive = true;
            
            quoteLabel.text = generatedWelcomeQuotes[UnityEngine.Random.Range(0, generatedWelcomeQuotes.Length)];

            MasterUI.ShowInventoryLocked(true);
            
            scrollRect.normalizedPosition = new Vector2(0, 1);

            IncrementBuyCount(0);
            SetToBuying();
        }

        public void OnHide()
        {
            MasterUI.ShowInventoryLocked(false);
            ShopkeepItemSell.Current.DestroyAllHighlights();
            isShopActive = false;
            CancelInvoke();
        }

        public static bool IsShopActive()
        {
            return isShopActive;
        }

        private void Update()
        {
            if (!Application.isPlaying) return;

            // Update UI Slots
            if (instanceLocation.transform.childCount != currentStockInfo.Count)
            {
                AdjustSlotObjectAmount(instanceLocation.transform.childCount - currentStockInfo.Count);
            }

            // UI Buying Controls
            if (buying)
            {
                if (BelowTheStoneMainLogic.UIActions.ShopUIAmountUp.WasPerformedThisFrame()) IncrementBuyCount(1);
                if (BelowTheStoneMainLogic.UIActions.ShopUIAmountDown.WasPerformedThisFrame()) IncrementBuyCount(-1);
                if (BelowTheStoneMainLogic.UIActions.ShopUIAmountMax.WasPerformedThisFrame()) IncrementBuyCount(10);
                if (BelowTheStoneMainLogic.UIActions.ShopUIAmountMin.WasPerformedThisFrame()) IncrementBuyCount(-10);

                // Buy selected item
                if (BelowTheStoneMainLogic.UIActions.Confirm.WasPerformedThisFrame()) HandleBuyPressed();
            }

            // UI Selling Controls
            if (!buying)
            {
                // Sell selected item
                if (BelowTheStoneMainLogic.UIActions.Confirm.WasPerformedThisFrame()) ShopkeepItemSell.Current.OnSellClicked();
            }
            
            // Animate alpha transition if needed.
            if (Time.time - switchTime <= 1f)
            {
                buyingCanvasGroup.alpha =
                    Mathf.Lerp(buyingCanvasGroup.alpha, buyingTargetAlpha, Time.time - switchTime);
                sellingCanvasGroup.alpha =
                    Mathf.Lerp(sellingCanvasGroup.alpha, sellingTargetAlpha, Time.time - switchTime);
            }
            
            ValidateSlotList();

            ValidShopItemsList();

            // Get the total amount of items that you can buy and the total amount that are still visible but not interactable
            int validCount = validPurchase.Count;
            int invalidCount = invalidPurchase.Count;

            // Update slot names, active state and defined shop item
            for (int i = 0; i < currentStockInfo.Count; i++)
            {
                // Determine if we need to use the valid purchases list or invalid purchases list
                if (i < validCount)
                {
                    // Find the matching shop item
                    var shopItem = currentStockInfo.Find(x => x.itemType == validPurchase[i]);

                    // Track the slot that shows the selected item
                    if (shopItem.itemType == selectedItem)
                    {
                        selectedSlot = shopkeepSlots[i];
                    }

                    // Update the UI slot info and visibility
                    shopkeepSlots[i].CurrentItem = shopItem;
                    shopkeepSlots[i].SetPuchaseable(true);
                    shopkeepSlots[i].gameObject.SetActive(true);
                }
                else if (i >= validCount && (i - validCount) < invalidCount)
                {
                    // Find the matching shop item
                    var shopItem = currentStockInfo.Find(x => x.itemType == invalidPurchase[i - validCount]);

                    // Track the slot that shows the selected item
                    if (shopItem.itemType == selectedItem)
                    {
                        selectedSlot = shopkeepSlots[i];
                    }

                    // Update the UI slot info and visibility
                    shopkeepSlots[i].CurrentItem = shopItem;
                    shopkeepSlots[i].SetPuchaseable(false);
                    shopkeepSlots[i].gameObject.SetActive(true);
                }
                else
                {
                    // Hide the remaining slots in the UI that we don't need.
                    shopkeepSlots[i].gameObject.SetActive(false);
                }
                
                shopkeepSlots[i].slotIndex = i;
            }

            // Update the selected items buy count if the selected item actually changed
            if (selectedItemChanged)
            {
                selectedItemChanged = false;
                IncrementBuyCount(0);
            }

            // Update the sell total
            ShopkeepItemSell.Current.UpdateSellTotalAmount();

            // Update slected stack display
            selectedStackDisplay.SetItemImage(selectedItem);

            if (selectedItem != null)
            {
                selectedItemWhiteFx.sprite = selectedItem.InventorySprite;
            }
            
            if (window.ShownFull && !MasterUI.DialogShown && controlsChanged)
            {
                Invoke(nameof(SetupNavigation), 0.5f);
            }
            
            // Animate between scale of 1 and 1.4
            float buyPlateScaleSpeed = 2f;
            float scaleRange = 0.4f;
            float minScale = 1f;
            float previewScale = (Mathf.Max(Mathf.Sin(Time.time * buyPlateScaleSpeed), 0f)) * scaleRange + minScale;
            itemPreviewRect.localScale = new Vector3(previewScale, previewScale, 1f);
        }

        private bool buying = true;
        [SerializeField] private CanvasGroup buyingCanvasGroup;
        [SerializeField] private CanvasGroup sellingCanvasGroup;
        private float buyingTargetAlpha = 1f;
        private float sellingTargetAlpha = 0f;
        private float switchTime;
        private bool controlsChanged;

        public void SetToBuying()
        {
            buying = true;
            buyingTargetAlpha = 1f;
            sellingTargetAlpha = 0.4f;
            switchTime = Time.time;
            controlsChanged = true;
            
            buyingCanvasGroup.interactable = true;
            sellingCanvasGroup.interactable = false;
        }
        
        public void SetToSelling()
        {
            buying = false;
            buyingTargetAlpha = 0.4f;
            sellingTargetAlpha = 1f;
            switchTime = Time.time;
            controlsChanged = true;
            
            buyingCanvasGroup.interactable = false;
            sellingCanvasGroup.interactable = true;
        }

        private void ValidateSlotList()
        {
            // Update slot list
            if (instanceLocation.transform.childCount != shopkeepSlots.Count)
            {
                shopkeepSlots.Clear();

                int i = 0;

                foreach (Transform child in instanceLocation.transform)
                {
                    ShopkeepUISlot temp = child.GetComponent<ShopkeepUISlot>();
                    temp.slotIndex = i;
                    shopkeepSlots.Add(temp);
                    i++;
                }
            }
        }

        private void ValidShopItemsList()
        {
            validPurchase.Clear();
            invalidPurchase.Clear();

            if (currentStockInfo == null) return;

            foreach (var item in currentStockInfo)
            {
                ItemType tmpType = item.itemType;
                int tmpIndex = currentStockInfo.FindIndex(x => x.itemType == tmpType);

                // Check against inf stock
                int maxPurchase = currentStockInfo[tmpIndex].amountShopkeepHas == -1
                    ? Game.SessionData.bankGold / currentStockInfo[tmpIndex].goldPrice
                    : Mathf.Min(Game.SessionData.bankGold / currentStockInfo[tmpIndex].goldPrice,
                        currentStockInfo[tmpIndex].amountShopkeepHas);

                if (maxPurchase > 0)
                {
                    validPurchase.Add(tmpType);
                }
                else
                {
                    invalidPurchase.Add(tmpType);
                }
            }
        }

        /// <summary>
        /// Handles creating and destroying slot UI objects for the list of items in the UI
        /// </summary>
        /// <param name="difference"></param>
        private void AdjustSlotObjectAmount(int difference)
        {
            // If difference is less than 0 then we need to add this amount of slots
            if (difference < 0)
            {
                difference *= -1;

                for (int i = 0; i < difference; ++i)
                {
                    Instantiate(slotPrefab, new Vector2(0, 0), Quaternion.Euler(0, 0, 0), instanceLocation.transform).name = "Slot " +
                        currentStockInfo[currentStockInfo.Count - difference + i].itemType.name;
                }
            }

            // If difference is greater than 0 then we need to take the disired amount of slots off
            else
            {
                for (int i = 0; i < difference; ++i)
                {
                    Destroy(instanceLocation.transform.GetChild(instanceLocation.transform.childCount - 1 - i).gameObject);
                }
            }
        }

        /// <summary>
        /// Adds an item and amount to the shopkeep inventory
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="amount"></param>
        public static void AddItemToShop(ItemType itemType, int amount)
        {
            int itemAmount = currentStockInfo.FindIndex(x => x.itemType == itemType);
            int idx = startingStockReference.FindIndex(x => x.itemType == itemType);
            ShopItems new_item;

            // If we don't have any of the item in stock
            if (itemAmount == -1)
            {
                new_item = new ShopItems();
                new_item.itemType = itemType;
                new_item.amountShopkeepHas = amount;

                // Use gold price from start if it exists
                if (idx > -1)
                {
                    new_item.goldPrice = startingStockReference[idx].goldPrice;
                }
                // Use the default
                else
                {
                    new_item.goldPrice = itemType.GoldCoinValue;
                }

                currentStockInfo.Add(new_item);
            }
            // We already have the item in stock
            else
            {
                new_item = new ShopItems();
                new_item.itemType = itemType;
                int shopkeepHas = currentStockInfo[itemAmount].amountShopkeepHas;
                
                // If it's not infinite stock
                if (shopkeepHas >= 0)
                {
                    new_item.amountShopkeepHas = currentStockInfo[itemAmount].amountShopkeepHas + amount;
                }
                else
                {
                    new_item.amountShopkeepHas = shopkeepHas;
                }

                // Use gold price from start if it exists
                if (idx > -1)
                {
                    new_item.goldPrice = startingStockReference[idx].goldPrice;
                }
                // Use the default
                else
                {
                    new_item.goldPrice = itemType.GoldCoinValue;
                }

                currentStockInfo[itemAmount] = new_item;
            }
        }

        public void OnUpOrDownTickButtonPressed(int increment)
        {
            // Add 10x if shift held
            if (Input.GetKey(KeyCode.LeftShift))
            {
                increment *= 10;
            }

            IncrementBuyCount(increment);
        }
        
        public void IncrementBuyCount(int selectedStockIncrement)
        {
            // Nothing is selected, disable the display
            if (selectedItem == null)
            {
                selectedStockCount.enabled = false;
                specifiedItemAmount = 1;
                return;
            }
            else
            {
                selectedStockCount.enabled = true;
            }

            // Get the total purchsable amount
            int shopItemIndex = currentStockInfo.FindIndex(x => x.itemType == selectedItem);
            int maxPurchase = currentStockInfo[shopItemIndex].amountShopkeepHas == -1
                    ? Mathf.Min((Game.SessionData.bankGold / currentStockInfo[shopItemIndex].goldPrice), selectedItem.StackLimit)
                    : Mathf.Min(new int[]{(Game.SessionData.bankGold / currentStockInfo[shopItemIndex].goldPrice),
                        currentStockInfo[shopItemIndex].amountShopkeepHas, 
                        selectedItem.StackLimit});

            selectedStockCount.color = Color.white;

            // If we want to reset
            if (selectedStockIncrement == 0) specifiedItemAmount = 1;

            // If holding left shift, increment or decrement by 10x for speed navigation
            if (Input.GetKey(KeyCode.LeftShift))
            {
                if (selectedStockIncrement > 0)
                {
                    specifiedItemAmount += 10;
                }
                else
                {
                    specifiedItemAmount -= 10;
                }

                if (specifiedItemAmount < 0) specifiedItemAmount = 1;
            }
            else
            // Normal operation
            {
                if (specifiedItemAmount + selectedStockIncrement > 0)
                {
                    specifiedItemAmount += selectedStockIncrement;
                }
            }

            // Clamp between purchasable amounts
            specifiedItemAmount = Mathf.Min(maxPurchase, specifiedItemAmount);

            // Update text UIs
            selectedStockCount.text = specifiedItemAmount.ToString();
            costTotalText.text = (specifiedItemAmount * currentStockInfo[shopItemIndex].goldPrice).ToString();
        }

        public void HandleBuyPressed()
        {
            // Something must be selected
            if (selectedItem == null) return;

            // Check if we are able to fit the item(s) in our inventory before purchase
            if (!InventoryUtil.CannotFitRecipeItemsIntoInventory(
                    Game.SessionData.PlayerInventory.MainInventory,
                    new ItemStack(selectedItem, 1),
                    specifiedItemAmount))
            {

                bool startingExists = shopKeepStartingInventory.Exists(x => x.itemType == selectedItem);
                int startingIndex = shopKeepStartingInventory.FindIndex(x => x.itemType == selectedItem);

                // Get the stock and validate the tmp buy against it
                int shopItemIndex = currentStockInfo.FindIndex(x => x.itemType == selectedItem);

                // Making sure that we aren't over the max stock amount
                int shopkeepHas = currentStockInfo[shopItemIndex].amountShopkeepHas;

                // Skip if we aren't in infinite stock
                if (shopkeepHas != -1)
                {
                    // If we try to buy more than we have in stock
                    if (specifiedItemAmount > shopkeepHas) return;
                }

                // Attempt to buy item
                bool success = GameUtil.TryToSpendBankGold(currentStockInfo[shopItemIndex].goldPrice * specifiedItemAmount);

                // Purchase succesful
                if (success)
                {
                    // Add the items to the player's inventory
                    var itemStackToGive = new ItemStack(selectedItem, specifiedItemAmount);
                    Game.SessionData.PlayerInventory.MainInventory.AddItem(itemStackToGive);

                    // Save a tmp shop item
                    ShopItems tmpShopItem = new ShopItems();
                    tmpShopItem.itemType = selectedItem;

                    // Skip if we aren't in infinite stock
                    if (shopkeepHas > 0)
                    {
                        // Cap the stock bounds at zero
                        tmpShopItem.amountShopkeepHas = Mathf.Max(0, currentStockInfo[shopItemIndex].amountShopkeepHas - specifiedItemAmount);
                    }
                    // Otherwise it's infinite stock
                    else
                    {
                        tmpShopItem.amountShopkeepHas = shopkeepHas;
                    }
                    

                    // If this item already exists please override with the manual specified gold value from
                    // the list embedded in the ShopKeepUI gameobject.
                    if (startingExists)
                    {
                        tmpShopItem.goldPrice = shopKeepStartingInventory[startingIndex].goldPrice;
                    }
                    // Use default
                    else
                    {
                        tmpShopItem.goldPrice = currentStockInfo[shopItemIndex].goldPrice;
                    }

                    currentStockInfo[shopItemIndex] = tmpShopItem;

                    // Update the stock information and confirm that the buying values are fit to the amount of stock
                    IncrementBuyCount(0);

                    // Play the purchase sound
                    SoundPlayer.PlaySound(purchaseSound, SoundPlayer.ChannelType.ui);
                }
            }
        }

        public void ScrollToSelected(bool quickScroll = false)
        {
            int selectedIndex = -1;

            if (selectedSlot)
            {
                selectedIndex = shopkeepSlots.IndexOf(selectedSlot);
            }

            if (selectedIndex > -1)
            {
                int slotCount = 0;

                for (int i = 0; i < shopkeepSlots.Count; ++i)
                {
                    if (shopkeepSlots[i].gameObject.activeSelf)
                    {
                        ++slotCount;
                    }
                }

                if (slotCount > 0)
                {
                    // Scroll to the selected slot among the visible slots
                    scrollRectAutoScroller.ScrollToIndex(selectedIndex, slotCount, quickScroll);
                }
            }
        }
        
		private void SetupNavigation()
		{
			if (Singleton<UIInputManager>.Current.IsKeyboardAndMouse())
				return;

			controlsChanged = false;
			
			if (buying)
			{
				var navigables = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>();
				int count = 0;

				for (int i = 0; i < shopkeepSlots.Count; i++)
				{
					ShopkeepUISlot current = shopkeepSlots[i];

					if (current.gameObject.activeSelf)
					{
						count++;
						
						ShopkeepUISlot up = i > 0 ? shopkeepSlots[i - 1] : null;
						ShopkeepUISlot down = i < shopkeepSlots.Count - 1 ? shopkeepSlots[i + 1] : null;

						List<UIInputNavigation> slotNavs = new List<UIInputNavigation>();
			
						if (up != null && up.gameObject.activeSelf)
							slotNavs.Add(new UIInputNavigation(UIInputNavigation.Direction.up, up));

						if (down != null && down.gameObject.activeSelf)
							slotNavs.Add(new UIInputNavigation(UIInputNavigation.Direction.down, down));

						navigables.Add(current, slotNavs);
					}
				}
				
				ShopkeepUISlot selectableSlot = null;
				if (count > 0)
				{
					// Default to selected slot. Default to top if not available.
					selectableSlot = selectedSlot;
					if (selectableSlot == null)
						selectableSlot = shopkeepSlots[0];
				}
				else
				{
					Singleton<UIInputManager>.Current.Select(null);
				}

				Singleton<UIInputManager>.Current.UseUIInputDefinition(new UIInputDefinition(navigables, selectableSlot, buyingUIInputActions));
            }
            else
            {
                // Right Column of Inventory is hotbar, and the rest is Player Inventory
                var invProto = GameObject.Find("[ Canvas - Master ]").transform;
                var hotbar = invProto.Find("Hotbar/Slots/slots");
                var inventory = invProto.Find("Player Inventory/Slots - Inventory");
                var armor = invProto.Find("Player Inventory/Slots - Equipment - Armor");
                var accessories = invProto.Find("Player Inventory/Slots - Equipment - Accessory");

                var invHeadSlot = hotbar.Find("new Inventory Slot 9").GetComponent<InventoryUISlotInteraction>();
                var invBottomSlot = inventory.Find("Inventory Slot - Item 15").GetComponent<InventoryUISlotInteraction>();
                var armHead = armor.Find("Inventory Slot - Armor - Head").GetComponent<InventoryUISlotInteraction>();
                var armTorso = armor.Find("Inventory Slot - Armor - Shoulders").GetComponent<InventoryUISlotInteraction>();
                var armArms = armor.Find("Inventory Slot - Armor - Chest").GetComponent<InventoryUISlotInteraction>();
                var armHands = armor.Find("Inventory Slot - Armor - Glove").GetComponent<InventoryUISlotInteraction>();
                var accTop = accessories.Find("Inventory Slot - Accessory 1").GetComponent<InventoryUISlotInteraction>();
                var accBottom = accessories.Find("Inventory Slot - Accessory 2").GetComponent<InventoryUISlotInteraction>();

                var inputs = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>();

                // First add navigable elements.
                for (int i = 0; i < hotbar.childCount; i++)
                {
                    var child = hotbar.GetChild(i).GetComponent<InventoryUISlotInteraction>();

                    var navigableInputs = new List<UIInputNavigation>();
                    // Up routes to the inventory's bottom slot
                    navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.up, invBottomSlot));

                    if (i > 0)
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.left, hotbar.GetChild(i - 1).GetComponent<InventoryUISlotInteraction>()));

                    if (i < hotbar.childCount - 1)
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.right, hotbar.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));

                    inputs.Add(child, navigableInputs);
                }

                // Set dimensions of inventory since we need that for routing.
                int colCount = 3;

                // Then add inventory slots and routes
                for (int i = 0; i < inventory.childCount; i++)
                {
                    var child = inventory.GetChild(i).GetComponent<InventoryUISlotInteraction>();

                    var navigableInputs = new List<UIInputNavigation>();

                    // Always try to route "up" if one exists
                    if (i >= colCount)
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.up, inventory.GetChild(i - colCount).GetComponent<InventoryUISlotInteraction>()));

                    // Down route will either route down a single inventory row, or will route back to hotbar on bottom
                    // column.
                    if (i < inventory.childCount - colCount)
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.down, inventory.GetChild(i + colCount).GetComponent<InventoryUISlotInteraction>()));
                    else
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.down, invHeadSlot));

                    // Hard code the first column of each row to route to the armor and accessory slots.
                    if (i == 0) // First row - head armor left route
                    {
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.left, armHead));
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.right,
                            inventory.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));
                        inputs.Add(armHead, new List<UIInputNavigation>
                        {
                            new UIInputNavigation(UIInputNavigation.Direction.down, armTorso),
                            new UIInputNavigation(UIInputNavigation.Direction.right, child)
                        });
                    }
                    else if (i == 3) // Second row - Torso armor
                    {
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.left, armTorso));
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.right,
                            inventory.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));
                        inputs.Add(armTorso, new List<UIInputNavigation>
                        {
                            new UIInputNavigation(UIInputNavigation.Direction.up, armHead),
                            new UIInputNavigation(UIInputNavigation.Direction.down, armArms),
                            new UIInputNavigation(UIInputNavigation.Direction.right, child)
                        });
                    }
                    else if (i == 6) // Third Row - Arms armor
                    {
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.left, armArms));
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.right,
                            inventory.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));
                        inputs.Add(armArms, new List<UIInputNavigation>
                        {
                            new UIInputNavigation(UIInputNavigation.Direction.up, armTorso),
                            new UIInputNavigation(UIInputNavigation.Direction.down, armHands),
                            new UIInputNavigation(UIInputNavigation.Direction.right, child)
                        });
                    }
                    else if (i == 9) // Fourth Row - Hands armor
                    {
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.left, armHands));
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.right,
                            inventory.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));
                        inputs.Add(armHands, new List<UIInputNavigation>
                        {
                            new UIInputNavigation(UIInputNavigation.Direction.up, armArms),
                            new UIInputNavigation(UIInputNavigation.Direction.down, accTop),
                            new UIInputNavigation(UIInputNavigation.Direction.right, child)
                        });
                    }
                    else if (i == 12) // Fifth Row - First accessory
                    {
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.left, accTop));
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.right,
                            inventory.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));
                        inputs.Add(accTop, new List<UIInputNavigation>
                        {
                            new UIInputNavigation(UIInputNavigation.Direction.up, armHands),
                            new UIInputNavigation(UIInputNavigation.Direction.down, accBottom),
                            new UIInputNavigation(UIInputNavigation.Direction.right, child)
                        });
                    }
                    else if (i == 15) // Sixth Row - Second accessory
                    {
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.left, accBottom));
                        navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.right,
                            inventory.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));
                        inputs.Add(accBottom, new List<UIInputNavigation>
                        {
                            new UIInputNavigation(UIInputNavigation.Direction.up, accTop),
                            new UIInputNavigation(UIInputNavigation.Direction.down, invHeadSlot),
                            new UIInputNavigation(UIInputNavigation.Direction.right, child)
                        });
                    }
                    else
                    {
                        var column = i % colCount;

                        // Route right for first two columns
                        if (column == 0 || column == 1)
                        {
                            navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.right,
                                inventory.GetChild(i + 1).GetComponent<InventoryUISlotInteraction>()));
                        }

                        // Route left for last two columns
                        if (column == 1 || column == 2)
                        {
                            navigableInputs.Add(new UIInputNavigation(UIInputNavigation.Direction.left,
                                inventory.GetChild(i - 1).GetComponent<InventoryUISlotInteraction>()));
                        }
                    }

                    // Add to the full route list
                    inputs.Add(child, navigableInputs);
                }
                
                Singleton<UIInputManager>.Current.UseUIInputDefinition(
                    new UIInputDefinition(inputs, MasterUI.LastSelectedSlot, true, sellingUIInputActions));
			}
		}
	}
}
