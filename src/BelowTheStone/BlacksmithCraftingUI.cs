/*
 * Runs the blacksmith crafting window. In play mode, each frame it snapshots the player's main
 * inventory, and the bank when that toggle is on, into item breakdowns. It then splits the current
 * tab's recipes into craftable and uncraftable lists and lays them onto pooled slot objects,
 * craftable ones first. TabChange builds sortedRecipes from the recipe database and must run
 * first, because Update stops after the slot sync and the flash animation while that list is null.
 * The selected recipe and slot are static fields written by BlacksmithCraftingUISlot.Select, and
 * Update drops the selection when the recipe is in neither list. The craft amount lives in
 * craftAmount and in craftAmountOF, which may go past the craftable maximum, and crafting happens
 * only while the two are equal.
 */
using System;
using System.Collections.Generic;
using BelowTheStone.Crafting;
using BelowTheStone.InventorySystem;
using BelowTheStone.NewDatabase;
using BelowTheStone.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone
{
    /// <summary>
    /// Awake, OnValidate and Update also run in edit mode, where Update does only the slot resync
    /// and the flash, because everything else is gated on Application.isPlaying.
    /// </summary>
    [ExecuteAlways]
    public class BlacksmithCraftingUI : MonoBehaviour
    {
        [Header("UI Animation")]
        [SerializeField]
        private float UIRevealTime = 1.0f;

        [Header("Blacksmith UI")]
        [SerializeField] private Window window;
        [SerializeField][HookRef] private ChildObjectList blacksmithSlotList;
        /// <summary>
        /// Rebuilt from blacksmithSlotList's children by ValidateSlotList whenever the counts
        /// differ; list order is the on-screen order used for filling, navigation and scrolling.
        /// </summary>
        [SerializeField] private List<BlacksmithCraftingUISlot> blacksmithSlots;
        [SerializeField] private ScrollRect scrollRect;
        private ScrollRectAutoScroller scrollRectAutoScroller;
        [SerializeField] private ItemStackDisplay selectedStackDisplay;
        [SerializeField] private Image selectedItemWhiteFx;
        [SerializeField] private HeldIngredientDisplay selectedIngredientDisplay;

        /// <summary>
        /// Filled on the first TabChange with the "CraftingRecipe" category of the first database
        /// found.
        /// </summary>
        private SOCategoryList craftingRecipeDatabase2;
        /// <summary>
        /// Recipes of the current tab sorted by output display name, then narrowed by the
        /// ingredient filter; null until the first TabChange.
        /// </summary>
        private List<CraftingRecipe> sortedRecipes;

        /// <summary>
        /// Main inventory only; comparing against it tells whether an amount needs the bank.
        /// </summary>
        private InventoryBreakdown invBreakdown = new InventoryBreakdown();
        /// <summary>
        /// Refreshed only while condisderBankInCrafting is true.
        /// </summary>
        private InventoryBreakdown bankInvBreakdown = new InventoryBreakdown();
        /// <summary>
        /// Main inventory plus, when the bank toggle is on, the bank; every craftability check and
        /// maximum uses this one.
        /// </summary>
        private InventoryBreakdown combinedBreakdown = new InventoryBreakdown();
        private List<CraftingRecipe> validRecipes = new List<CraftingRecipe>(64);
        private List<CraftingRecipe> invalidRecipes = new List<CraftingRecipe>(64);
        [SerializeField] private SoundEffectGroup craftSound;
        [SerializeField] private AudioSource craftSoundSource;
        [SerializeField] private TextMeshProUGUI quoteLabel;
        [SerializeField] private TextMeshProUGUI recipeCount;

        [SerializeField]
        private TextAsset welcomeQuoteAsset;
        private string[] generatedWelcomeQuotes;

        /// <summary>
        /// Counts recipe runs, not output items; the label shows craftAmount times the recipe's
        /// output stack size.
        /// </summary>
        private int craftAmount = 1;
        /// <summary>
        /// True while the amount still has to be reset to 1 on the next frame that finds a selected
        /// recipe; CraftAmount sets it back when nothing is selected.
        /// </summary>
        private bool iniShowcraftAmount = true;
        private bool condisderBankInCrafting = true;
        /// <summary>
        /// Tint for the ingredient display when the chosen amount needs more than the main
        /// inventory alone holds.
        /// </summary>
        private Color bankUseColor = new Color(0.3608f, 0.6745f, 0.8f);
        public static CraftingRecipe selectedRecipe;
        public static BlacksmithCraftingUISlot selectedSlot;
        /// <summary>
        /// True only when the selected recipe was found in validRecipes this frame;
        /// HandleSelectedRecipeClicked requires it.
        /// </summary>
        private bool selectedRecipeValid = false;
        [SerializeField] private AnimationCurve hitAnimationCurve;
        [SerializeField] private List<UIInputAction> uiInputActions;
        [SerializeField] private RectTransform anim_scroll_start;
        [SerializeField] private RectTransform anim_scroll_end;
        [SerializeField] private RectTransform anim_plate_start;
        [SerializeField] private RectTransform anim_plate_end;
        [SerializeField] private RectTransform anim_scroll_rect;
        [SerializeField] private RectTransform anim_plate_rect;
        [SerializeField] private AnimatedItemUIController craftItemAnimation;
        [Header("Craft Plate Animation")]
        [SerializeField] private RectTransform itemPreviewRect;

        /// <summary>
        /// Advances by deltaTime * 8, so one flash lasts about 1/8 second before it resets to 0.
        /// </summary>
        private float alphaAnimTimer = 0;

        private bool hitAnimationPlaying = false;

        /// <summary>
        /// Amount seen by the overflow path; it can exceed the craftable maximum while craftAmount
        /// cannot, and crafting is allowed only when both are equal.
        /// </summary>
        private int craftAmountOF = 0;
        /// <summary>
        /// Set false by a step that goes past the maximum; the next in-range CraftAmount call then
        /// only resyncs craftAmountOF to craftAmount instead of stepping.
        /// </summary>
        private bool noOverflowed = true;

        private CraftingRecipe.CraftRecipeCategory tabType = CraftingRecipe.CraftRecipeCategory.Blacksmith;
        //from toggle button
        private Toggle isCraftableToggle;
        private bool isCraftableFilter;
        private ItemType currentIngredientFilter;

        /// <summary>
        /// When set, Update rebuilds gamepad navigation once the window is fully shown with no
        /// dialog open.
        /// </summary>
        private bool controlsChanged;

        void Awake()
        {
            print("main ui awake");
            // The auto scroller must sit on the same object as scrollRect.
            scrollRectAutoScroller = scrollRect.GetComponent<ScrollRectAutoScroller>();
            generatedWelcomeQuotes = BtsUtil.ConvertSpecialStringListFileToStringArray(welcomeQuoteAsset);
            // Syncs blacksmithSlots before Start and the first Update use it.
            OnValidate();
            // Relies on this exact child path existing under the window.
            isCraftableToggle = transform.Find("Crafting Panel/Middle Crafting Panel/Recipies Panel/Page/Craftable").GetComponent<Toggle>();
        }

        void Start()
        {
            recipeCount.text = craftAmount.ToString();
            // The amount label stays hidden until a recipe is selected and CraftAmount shows it.
            recipeCount.enabled = false;
            ValidRecipeLists();
        }

        void OnValidate()
        {
            ValidateSlotList();
        }

        public void OnShow()
        { 
            // The int overload of Random.Range excludes the upper bound, so any quote can be
            // picked; the quote file needs at least one entry or indexing fails.
            quoteLabel.text = generatedWelcomeQuotes[UnityEngine.Random.Range(0, generatedWelcomeQuotes.Length)];
            MasterUI.ShowInventoryLocked(true);
            // (0, 1) is the top of the scroll area.
            scrollRect.normalizedPosition = new Vector2(0, 1f);
            // Forces a navigation rebuild for the newly shown window.
            controlsChanged = true;
        }
         
        public void OnHide()
        {
            MasterUI.ShowInventoryLocked(false);
        }

        void Update()
        {
            ValidateSlotList();
            if (hitAnimationPlaying)
            {
                // Plays the white flash over the selected item after a craft.
                alphaAnimTimer += Time.deltaTime * 8f;
                if(alphaAnimTimer > 1f)
                {
                    alphaAnimTimer = 0;
                    hitAnimationPlaying = false;
                }

                Color color = selectedItemWhiteFx.color;
                // The flash alpha follows hitAnimationCurve sampled at 0..1.
                color.a = hitAnimationCurve.Evaluate(alphaAnimTimer);
                selectedItemWhiteFx.color = color;
            }
            
            // Nothing to list until a tab has been loaded.
            if (sortedRecipes == null)
            {
                return;
            }

            if (Application.isPlaying)
            {
                if (BelowTheStoneMainLogic.UIActions.BlacksmithUIToggleCraftable.WasPerformedThisFrame())
                {
                    isCraftableToggle.isOn = !isCraftableToggle.isOn;
                    // Cleared so the fill loop below reassigns it only if the selected recipe
                    // still has a slot after the filter change.
                    selectedSlot = null;
                    controlsChanged = true;
                }
                
                // Hotkeys reuse the same amount methods as the on-screen buttons.
                if (BelowTheStoneMainLogic.UIActions.ShopUIAmountUp.WasPerformedThisFrame())
                    CraftAmount(1);
                if (BelowTheStoneMainLogic.UIActions.ShopUIAmountDown.WasPerformedThisFrame())
                    CraftAmount(-1);
                if (BelowTheStoneMainLogic.UIActions.ShopUIAmountMax.WasPerformedThisFrame())
                    SetMinMax(true);
                if (BelowTheStoneMainLogic.UIActions.ShopUIAmountMin.WasPerformedThisFrame())
                    SetMinMax(false);
                
                // Crafts the selected recipe before this frame's inventory snapshot is taken.
                if (BelowTheStoneMainLogic.UIActions.Confirm.WasPerformedThisFrame())
                    HandleSelectedRecipeClicked();
                
                // handle recipe lists
                invBreakdown.SetToInventory(Game.SessionData.PlayerInventory.MainInventory);
                // The combined breakdown restarts from the main inventory each frame and then
                // merges the bank, so it never accumulates across frames.
                combinedBreakdown.SetToInventory(Game.SessionData.PlayerInventory.MainInventory);

                if (condisderBankInCrafting)
                {
                    bankInvBreakdown.SetToInventory(Game.SessionData.bankInventory);
                    combinedBreakdown.MergeBreakDown(bankInvBreakdown);
                }

                // Must follow the breakdown refresh, since craftability is judged against
                // combinedBreakdown.
                ValidRecipeLists();
                
                // Example: 3 craftable, 2 uncraftable, 10 slots, filter off gives slots 0-2
                // craftable, 3-4 greyed and 5-9 hidden; with the filter on, 3-9 are hidden. Active
                // slots are always a prefix of the list, and recipes beyond the slot count are not
                // shown.
                int offset = validRecipes.Count;
                int invalidCount = invalidRecipes.Count;
                
                for (int i = 0; i < blacksmithSlots.Count; i++)
                {
                    if (i < offset)
                    {
                        CraftingRecipe rec = i < validRecipes.Count ? validRecipes[i] : null;
                        // The selected slot follows its recipe to wherever it lands this frame.
                        if (rec == selectedRecipe)
                        {
                            selectedSlot = blacksmithSlots[i];
                        }
                        blacksmithSlots[i].CurrentRecipe = rec;
                        blacksmithSlots[i].SetCraftable(true);
                        blacksmithSlots[i].gameObject.SetActive(true);
                    }
                    else if (!isCraftableFilter && i >= offset && i - offset < invalidCount)
                    {
                        CraftingRecipe rec = i - offset < invalidRecipes.Count ? invalidRecipes[i - offset] : null;
                        if (rec == selectedRecipe)
                        {
                            selectedSlot = blacksmithSlots[i];
                        }
                        blacksmithSlots[i].CurrentRecipe = rec;
                        blacksmithSlots[i].SetCraftable(false);
                        blacksmithSlots[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        blacksmithSlots[i].gameObject.SetActive(false);
                    }
                    // Keeps each slot's index matching its list position.
                    blacksmithSlots[i].slotIndex = i;
                }

                // handle selected recipe
                var selectedRec = false;
                // Uncraftable recipes stay selectable, but only a hit in validRecipes marks the
                // selection craftable.
                selectedRecipeValid = false;
                foreach (CraftingRecipe invalidRecipe in invalidRecipes)
                {
                    if (selectedRecipe == invalidRecipe)
                    {
                        selectedRec = true;
                        if (iniShowcraftAmount)
                        {
                            iniShowcraftAmount = false;
                            // First frame with this selection: resets the amount to 1 and shows
                            // the label.
                            CraftAmount(0);
                        }

                        break;
                    }
                }
                foreach (CraftingRecipe validRecipe in validRecipes)
                {
                    if (selectedRecipe == validRecipe)
                    {
                        selectedRec = true;
                        selectedRecipeValid = true;
                        if (iniShowcraftAmount)
                        {
                            iniShowcraftAmount = false;
                            CraftAmount(0);
                        }

                        break;
                    }
                }

                // A recipe that left both lists, for example after a tab or filter change, clears
                // the selection.
                selectedRecipe = selectedRec ? selectedRecipe : null;

                // Passes null when nothing is selected.
                selectedStackDisplay.SetItemImage(selectedRecipe?.RecipeOutput.ItemType);
                selectedIngredientDisplay.SetIngredientImages(selectedRecipe);
                if (selectedRecipe)
                {
                    selectedItemWhiteFx.sprite = selectedRecipe.RecipeOutput.ItemType.InventorySprite;
                }
                
                // Rebuilding waits for a full show so navigation targets the slots as laid out
                // this frame.
                if (window.ShownFull && !MasterUI.DialogShown && controlsChanged)
                {
                    SetupNavigation();
                }
                
                // Sine clipped at zero gives a scale from 1 to 1.4 with a period of about 3.14
                // seconds, resting at 1 for half of each cycle.
                float num = (Mathf.Max(Mathf.Sin(Time.time * 2f), 0f) * 0.4f) + 1;
                itemPreviewRect.localScale = new Vector3(num,num,1);
            }
        }

        public void HandleSelectedRecipeClicked()
        {
            // craftAmount == craftAmountOF rules out crafting while an overflowed (red) amount is
            // shown.
            if (selectedRecipe != null && selectedRecipeValid && craftAmount == craftAmountOF)
            {
                Inventory inventory = Game.SessionData.PlayerInventory.MainInventory;
                Inventory bankInventory = Game.SessionData.bankInventory;
                
                // Output space is checked before any ingredient is removed, so a full inventory
                // leaves ingredients untouched.
                if (!InventoryUtil.CannotFitRecipeItemsIntoInventory(inventory, selectedRecipe.RecipeOutput.ItemStack, craftAmount))
                {
                    // Ingredients can come from both the main inventory and the bank.
                    if (InventoryUtil.RemoveRecipeIngredients(inventory, bankInventory, selectedRecipe, craftAmount))
                    {
                        ItemStack inventoryOutput = selectedRecipe.GenerateOutputItemStack();
                        // Example: a recipe giving 4 per run with craftAmount 3 adds one stack of
                        // 12.
                        inventoryOutput.SetStackSize(craftAmount * (selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 0));
                        Game.SessionData.PlayerInventory.MainInventory.AddItem(inventoryOutput);
                        // animated item flying to inventory slot
                        craftItemAnimation.CreateAnimatedItem(selectedRecipe.OutputItem.ItemType.InventorySprite);
                        SoundPlayer.PlaySound(craftSound, SoundPlayer.ChannelType.ui);
                        TransformAnimator.PlayBlinkAnimation(selectedStackDisplay.transform, 6, 0.2f);
                        hitAnimationPlaying = true;
                        selectedItemWhiteFx.color = new Color(1,1,1,0);
                        // Resets the amount to 1 after each craft.
                        CraftAmount(0);
                    }
                    else
                    {
                        Debug.LogError("Failed to craft item. Not enough items in inventory");
                    }
                }
                else
                {
                    Debug.Log("Failed to craft item. Inventory Full");
                }
            }
        }

        private void ValidateSlotList()
        {
            // Compares counts only; a same-size change to the children is not picked up.
            if (blacksmithSlotList.ChildList.Count != blacksmithSlots.Count)
            {
                blacksmithSlots.Clear();
                int i = 0;
                foreach (GameObject go in blacksmithSlotList.ChildList)
                {
                    // Each child must carry a BlacksmithCraftingUISlot on itself or a descendant.
                    BlacksmithCraftingUISlot slot = go.GetComponentInChildren<BlacksmithCraftingUISlot>();
                    slot.slotIndex = i;
                    blacksmithSlots.Add(slot);
                    i++;
                }
            }
        }

        public void ValidRecipeLists()
        {
            // Both lists are cleared first, so a null sortedRecipes leaves them empty.
            validRecipes.Clear();
            invalidRecipes.Clear();
            if (sortedRecipes == null)
            {
                return;
            }
            foreach (CraftingRecipe recipe in sortedRecipes)
            {
                // Only recipes whose Location is "blacksmith", not hidden and valid are listed.
                if (recipe.Location != "blacksmith" || recipe.IsHidden || !recipe.IsValid)
                {
                    continue;
                }
                
                // One possible run from the combined breakdown is enough to count as craftable, so
                // bank items count when that toggle is on; sortedRecipes order is kept.
                if (recipe.HowManyItemsCanIMakeWith(combinedBreakdown) > 0)
                {
                    validRecipes.Add(recipe);
                }
                else
                {
                    invalidRecipes.Add(recipe);
                }
            }
        }

        /* Called by button ↑ ↓ ⇈ ⤓ and keyboard inputs to adjust selected recipe amount */
        public void CraftAmount(int i_tick)
        {
            // With no selection, hides the label and re-arms the reset for the next selection.
            if (selectedRecipe == null)
            {
                iniShowcraftAmount = true;
                recipeCount.enabled = false;
                return;
            }
            recipeCount.enabled = true;
            Inventory bankInventory = Game.SessionData.bankInventory;
            // maxMake includes the bank when enabled; invMake counts the main inventory only and
            // decides the tint.
            int maxMake = selectedRecipe.HowManyItemsCanIMakeWith(combinedBreakdown);
            int invMake = selectedRecipe.HowManyItemsCanIMakeWith(invBreakdown);
            
            recipeCount.color = Color.white;
            
            if (i_tick == 0)
            {
                // A tick of 0 means reset, so both amounts restart at 1.
                craftAmountOF = craftAmount = 1;
            }
           
            // Example with maxMake 5: from 5, +1 goes to CraftAmountOverflow, which shows 6 in red
            // while craftAmount stays 5; a following -1 brings craftAmountOF back to 5, and the
            // noOverflowed check below leaves craftAmount at 5.
            if (craftAmountOF + i_tick > maxMake)
            {
                //this is for danger amount i have more items i want to craft
                noOverflowed = false;
                CraftAmountOverflow(i_tick, maxMake);
                return;
            }

            if (noOverflowed)
            {
                // Holding left Shift steps by 10, floored at 1.
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    if (i_tick > 0)
                    {
                        craftAmount += 10;
                    }
                    else
                    {
                        craftAmount -= 10;
                    }
                    if (craftAmount <= 0)
                    {
                        craftAmount = 1;
                    }
                }
                else if (craftAmount + i_tick > 0)
                {
                    craftAmount += i_tick;
                }
            }
           
            noOverflowed = true;
            //set amount for the smith ui
            craftAmount = Mathf.Min(maxMake, craftAmount, selectedRecipe.RecipeOutput.ItemType.StackLimit / selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 1);
            
            //set amount for danger needs to be same as one, cause otherwise after again adding something it begins at -10
            craftAmountOF = craftAmount;

            recipeCount.text = (craftAmount * (selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 1)).ToString();

            // White when the main inventory alone covers the amount, bank tint when the bank is
            // needed.
            if (craftAmount <= invMake)
            {
                selectedIngredientDisplay.SetCraftAmount(craftAmount, Color.white);
            }
            else
            {
                selectedIngredientDisplay.SetCraftAmount(craftAmount, bankUseColor);
            }
        }

        /* This is for B and A hotkeys, maxing out amount and resetting it to default amount of 1 */
        public void SetMinMax(bool i_MaxOrMin)
        {
            // Does nothing without a selection.
            if (selectedRecipe != null)
            {
                int stackLimit = selectedRecipe.RecipeOutput.ItemType.StackLimit;
                int invMake = selectedRecipe.HowManyItemsCanIMakeWith(invBreakdown);
                
                // Items with a stack limit of 1 always reset to 1 here.
                if (i_MaxOrMin && stackLimit > 1)
                {
                    //set it as max availible amount to craft
                    craftAmount = Mathf.Min(selectedRecipe.HowManyItemsCanIMakeWith(combinedBreakdown), stackLimit / (selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 1));
                }
                else
                {
                    craftAmount = 1;
                }
               
                // Synced so the new amount is craftable straight away.
                craftAmountOF = craftAmount;

                if (craftAmount <= invMake)
                {
                    selectedIngredientDisplay.SetCraftAmount(craftAmount, Color.white);
                }
                else
                {
                    selectedIngredientDisplay.SetCraftAmount(craftAmount, bankUseColor);
                }
                recipeCount.color = Color.white;
                recipeCount.text = (craftAmount * (selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 1)).ToString();
            }
        }

        /* This is the overflow function where it prevents adjustment of amount if crafting amount lower than inventory amount */
        public void CraftAmountOverflow(int i_tick, int curMax)
        {
            // Leaves craftAmount unchanged throughout, so an overflowed amount blocks crafting
            // until CraftAmount or SetMinMax resyncs it.
            if (i_tick == 0)
            {
                //last-ditch resort
                craftAmountOF = 1;
            }
            
            // Shift steps by 10 here as well; a negative result resets to 1.
            if (Input.GetKey(KeyCode.LeftShift))
            {
                if (i_tick > 0)
                {
                    craftAmountOF += 10;
                }
                else
                {
                    craftAmountOF -= 10;
                }

                if (craftAmountOF < 0)
                {
                    craftAmountOF = 1;
                }
            }
            else if (craftAmountOF + i_tick > 0)
            {
                craftAmountOF += i_tick;
            }

            // At or under the maximum, it snaps to the maximum in white; above it, the amount is
            // shown in red.
            if (craftAmountOF <= curMax)
            {
                //if you are above amount in inventory then set amount back to max inventory amount
                craftAmountOF = curMax;
                recipeCount.color = Color.white;
                selectedIngredientDisplay.SetCraftAmount(craftAmountOF, Color.white);
            }
            else
            {
                recipeCount.color = Color.red;
                selectedIngredientDisplay.SetCraftAmount(craftAmountOF, Color.red);
            }

            // The label shows the overflow amount in output items.
            recipeCount.text = (craftAmountOF* (selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 1)).ToString();
        }

        // called by tab button
        public void TabChange(TabButton button)
        {
            // A None tab button means the current tab is rebuilt.
            CraftingRecipe.CraftRecipeCategory switchTabTo = button.itemType;

            if (switchTabTo == CraftingRecipe.CraftRecipeCategory.None)
            {
                // just refresh the current tab
                switchTabTo = tabType;
            }
            tabType = switchTabTo;
            
            // first time setup
            if (sortedRecipes == null)
            {
                craftingRecipeDatabase2 = SODatabase.FindFirstDatabase().SortedDatabase.GetCategory("CraftingRecipe");
                sortedRecipes = new List<CraftingRecipe>(craftingRecipeDatabase2.Count);
            }
            
            sortedRecipes.Clear();
            
            foreach (KeyValuePair<string, DatabaseElement> tuple in craftingRecipeDatabase2)
            {
                var recipe = (CraftingRecipe) tuple.Value;
                // HasFlag is true when every flag of the recipe's category is set in the tab
                // value.
                if (switchTabTo.HasFlag(recipe.craftRecipeCategory))
                {
                    sortedRecipes.Add(recipe);
                }
            }
            
            // sort the new list
            sortedRecipes.Sort((a, b) => string.Compare(a.OutputItem.ItemType.DisplayName, b.OutputItem.ItemType.DisplayName));
            //modify that list via recipe filter - ingredient list buttons in UI
            ListFilter(currentIngredientFilter);
            ValidRecipeLists();
            selectedSlot = null;
            // Navigation is rebuilt for the new list.
            controlsChanged = true;
        }
        
        // called by buttons
        public void ListFilter(ItemType specifiedIngredient)
        {
            // Stored so TabChange can reapply it.
            currentIngredientFilter = specifiedIngredient;
            if (specifiedIngredient != null)
            {
                // The recipe that makes the filter item is looked up before removal and appended
                // at the end, so it still shows even if it does not use itself.
                CraftingRecipe selectedRes = sortedRecipes.Find(recipe => recipe.OutputItem.ItemType == specifiedIngredient);
                // Only removes from the list; passing null keeps the narrowed list until the next
                // TabChange rebuilds it.
                sortedRecipes.RemoveAll(recipe => !recipe.ContainsIngredient(specifiedIngredient));
                if (selectedRes != null) sortedRecipes.Add(selectedRes);
            }
            controlsChanged = true;
        }

        //called by UI

        public void ListFilterNull()
        {
            ListFilter(null);
        }

        public void UseBankInventory(bool i_toggle)
        {
            // Read by the next Update when it refreshes the breakdowns.
            condisderBankInCrafting = i_toggle;
        }

        public void IsCraftable(bool i_toggle)
        {
            // Read by Update's slot fill and by SetupNavigation's label.
            isCraftableFilter = i_toggle;
        }

        public void OnShowAnimationEnd()
        {
            SoundPlayer.PlaySound(craftSound, SoundPlayer.ChannelType.ui);
        }
        
        public void ScrollToSelected(bool quickScroll = false)
        {
            // Stays -1 when there is no selected slot or it is not in the list, and nothing
            // scrolls.
            int slotIndex = -1;
            if (selectedSlot)
            {
                slotIndex = blacksmithSlots.IndexOf(selectedSlot);
            }

            if (slotIndex > -1)
            {
                // gather the slot count
                int huntCounter = 0;
                // Because active slots form a prefix, the slot's list index is also its index
                // among the active ones.
                for (int i = 0; i < blacksmithSlots.Count; i++)
                {
                    if (blacksmithSlots[i].gameObject.activeSelf)
                    {
                        huntCounter++;
                    }
                }

                if (huntCounter > 0)
                {
                    scrollRectAutoScroller.ScrollToIndex(slotIndex, huntCounter, quickScroll);
                }
            }
        }
        
        void SetupNavigation()
        {
            // With keyboard and mouse, controlsChanged stays set, so the rebuild is retried every
            // frame until another input device is used.
            if (Singleton<UIInputManager>.Current.IsKeyboardAndMouse())
            {
                return;
            }
            controlsChanged = false;
    		
            // Populate the navigation rule
            Dictionary<IUIInputNavigable, List<UIInputNavigation>> navigationRule = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>();
            int activeSlotCount = 0;
            for (var i = 0; i < blacksmithSlots.Count; i++)
            {
                BlacksmithCraftingUISlot slot = blacksmithSlots[i];
                if (slot.gameObject.activeSelf)
                {
                    activeSlotCount++;
                    // Only neighbouring active slots are linked, which forms one up/down chain
                    // over the active prefix.
                    BlacksmithCraftingUISlot upSlot = i > 0 ? blacksmithSlots[i - 1] : null;
                    BlacksmithCraftingUISlot downSlot = i < blacksmithSlots.Count - 1 ? blacksmithSlots[i + 1] : null;
                    List<UIInputNavigation> entries = new List<UIInputNavigation>();
                    if (upSlot != null && upSlot.gameObject.activeSelf)
                    {
                        entries.Add(new UIInputNavigation(UIInputNavigation.Direction.up, upSlot));
                    }
                    if (downSlot != null && downSlot.gameObject.activeSelf)
                    {
                        entries.Add(new UIInputNavigation(UIInputNavigation.Direction.down, downSlot));
                    }
                    navigationRule.Add(slot, entries);
                }
            }

            // Set the selected item key
            BlacksmithCraftingUISlot navigable = null;
            if (activeSlotCount > 0)
            {
                // Focus starts on the selected slot, or on the first slot when there is none.
                navigable = selectedSlot;
                if (navigable == null)
                {
                    navigable = blacksmithSlots[0];
                }
            }
            else
            {
                // With no visible slots, any selection is cleared.
                Singleton<UIInputManager>.Current.Select(null);
            }
            
            // Set the navigation labels
            foreach (UIInputAction inputAction in uiInputActions)
            {
                // The toggle action's label tracks the filter state, matching either of its two
                // texts.
                if (inputAction.Label == "Hide Uncraftable" || inputAction.Label == "Show Uncraftable")
                {
                    inputAction.Label = "Hide Uncraftable";
                    if (isCraftableFilter)
                    {
                        inputAction.Label = "Show Uncraftable";
                    }
                }
            }
    		
            Singleton<UIInputManager>.Current.UseUIInputDefinition(new UIInputDefinition(navigationRule, navigable, uiInputActions));
        }
    }
}
