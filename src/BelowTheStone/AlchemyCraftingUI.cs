/*
 * Runs the alchemy crafting window. Each playing frame it recounts items from the main inventory
 * and, when the toggle is on, the bank, then sorts the loaded recipes into craftable and
 * uncraftable lists. It fills a pool of slot objects with craftable recipes first, uncraftable
 * ones after, and hides the rest. The static selectedRecipe and selectedSlot feed the preview
 * display, the quantity logic in CraftAmount, SetMinMax and CraftAmountOverflow, and
 * HandleSelectedRecipeClicked, which trades ingredients for output. Start or TabChange must load
 * the recipes before Update goes past slot validation.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BelowTheStone.InventorySystem;
using BelowTheStone.NewDatabase;
using BelowTheStone.Crafting;
using System.ComponentModel;
using TMPro;
using BelowTheStone.UI;

namespace BelowTheStone
{
    /// <summary>
    /// ExecuteAlways makes Update run in the editor as well, so slot validation happens there too;
    /// everything after it is gated by Application.isPlaying.
    /// </summary>
    [ExecuteAlways]
    public class AlchemyCraftingUI : MonoBehaviour
    {
        [Header("Alchemy UI")]
        [SerializeField]
        private Window window;

        /// <summary>
        /// Its ChildList is the source that blacksmithSlots is rebuilt from whenever the two counts
        /// differ.
        /// </summary>
        [SerializeField][HookRef]
        private ChildObjectList blacksmithSlotList;
        [SerializeField]
        private List<BlacksmithCraftingUISlot> blacksmithSlots;

        [SerializeField]
        ScrollRect scrollRect = null;
        ScrollRectAutoScroller scrollRectAutoScroller = null;

        /// <summary>
        /// Main inventory only; used for the white-versus-bank colour decision and the main-only
        /// craft maximum.
        /// </summary>
        private InventoryBreakdown invBreakdown = new InventoryBreakdown();
        private InventoryBreakdown bankInvBreakdown = new InventoryBreakdown();
        /// <summary>
        /// Starts each frame as a copy of the main inventory counts and has the bank merged in only
        /// while bank use is on, so with the toggle off it equals invBreakdown.
        /// </summary>
        private InventoryBreakdown combinedBreakdown = new InventoryBreakdown();

        [SerializeField]
        ItemStackDisplay selectedStackDisplay;
        [SerializeField]
        Image selectedItemWhiteFx;
        [SerializeField]
        HeldIngredientDisplay selectedIngredientDisplay;
        SOCategoryList craftingRecipeDatabase2;
        List<CraftingRecipe> sortedRecipes;
        /// <summary>
        /// Both lists are cleared and refilled by ValidRecipeLists every playing frame; their order
        /// drives slot order in Update.
        /// </summary>
        List<CraftingRecipe> validRecipes  = new List<CraftingRecipe>(64);
        List<CraftingRecipe> invalidRecipes = new List<CraftingRecipe>(64);
        /// <summary>
        /// Counts crafts, not items: the displayed number is craftAmount times the output stack
        /// size, e.g. 3 crafts of a 2-item output show 6.
        /// </summary>
        int craftAmount=1;
        /// <summary>
        /// True until the selected recipe is first seen as craftable, which triggers a reset to one
        /// craft; CraftAmount sets it back to true whenever nothing is selected.
        /// </summary>
        bool iniShowcraftAmount=true;
        bool condisderBankInCrafting = true;
        /// <summary>
        /// Tint for ingredient amounts when the chosen quantity needs more than the main inventory
        /// alone can supply.
        /// </summary>
        Color bankUseColor = new Color(0.3608f,0.6745f,0.8000f);
        [SerializeField] private SoundEffectGroup craftSound;
        [SerializeField] private AudioSource craftSoundSource;

        private CraftingRecipe.CraftRecipeCategory tabType = CraftingRecipe.CraftRecipeCategory.Alchemy;

        [SerializeField] TextMeshProUGUI quoteLabel;
        [SerializeField] TextMeshProUGUI recipeCount;
        [SerializeField, TextArea(1, 2)] string[] welcomeQuotes;

        /// <summary>
        /// Static, so every instance shares the selection; Update clears it whenever the recipe is
        /// in neither list.
        /// </summary>
        public static CraftingRecipe selectedRecipe = null;
        public static  BlacksmithCraftingUISlot selectedSlot = null;

        /// <summary>
        /// Recomputed every playing frame; crafting is refused while it is false.
        /// </summary>
        private bool selectedRecipeValid =false;

        [SerializeField] private List<BelowTheStone.UI.UIInputAction> uiInputActions;
        bool controlsChanged = false;

        private void Awake()
        {
            print("main ui awake");
            scrollRectAutoScroller = scrollRect.GetComponent<ScrollRectAutoScroller>();
            // Builds the slot list at runtime too, not only when the inspector validates.
            OnValidate();
        }

        private void Start()
        {
            print("main ui start");
            // Copies every recipe in the category in enumeration order, with no category or
            // location filtering; ValidRecipeLists filters later.
            craftingRecipeDatabase2 = SODatabase.FindFirstDatabase().SortedDatabase.GetCategory("CraftingRecipe");
            sortedRecipes =new List<CraftingRecipe>(craftingRecipeDatabase2.Count);
            sortedRecipes.Clear();
            foreach(KeyValuePair<string, DatabaseElement> kp in craftingRecipeDatabase2)
            {
                sortedRecipes.Add((CraftingRecipe)kp.Value);
            }
            recipeCount.text = craftAmount.ToString();
            // Stays hidden until CraftAmount runs with a recipe selected.
            recipeCount.enabled = false;
        }
        private void OnValidate()
        {
            //VAlidate SLot List
            ValidateSlotList();
        }
        public void OnShow()
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can
            // come up; the array needs at least one quote.
            quoteLabel.text = welcomeQuotes[UnityEngine.Random.Range(0, welcomeQuotes.Length)];
            MasterUI.ShowInventoryLocked(true);
            scrollRect.normalizedPosition = new Vector2(0,1);      // scroll back to the top
            // Makes Update rebuild gamepad navigation once the window is fully shown.
            controlsChanged = true;
        }

        public void OnHide()
        {
            MasterUI.ShowInventoryLocked(false);
        }

        private void Update()
        {
            ValidateSlotList();

            // Null until Start or TabChange loads the recipe category.
            if(craftingRecipeDatabase2==null)
            {
                return;
            }

            if (Application.isPlaying )
            {

                // Crafting runs before this frame's recount, so it acts on the lists and validity
                // computed last frame.
                if (BelowTheStoneMainLogic.UIActions.Confirm.WasPerformedThisFrame())
                {
                    HandleSelectedRecipeClicked();
                }

                // Both breakdowns are reset from the main inventory every frame before the
                // optional bank merge.
                invBreakdown.SetToInventory(Game.SessionData.PlayerInventory.MainInventory);
                combinedBreakdown.SetToInventory(Game.SessionData.PlayerInventory.MainInventory);
                if(condisderBankInCrafting)
                {
                    bankInvBreakdown.SetToInventory(Game.SessionData.bankInventory);
                    combinedBreakdown.MergeBreakDown(bankInvBreakdown);
                }

                // Craftability is judged against combinedBreakdown, so bank items make a recipe
                // craftable only while bank use is on.
                ValidRecipeLists();

                int valids = validRecipes.Count;
                int invalids = invalidRecipes.Count;

                //Get Craftable RECIPIES
                for (int i = 0; i < blacksmithSlots.Count; i++)
                {
                    if(i < valids)
                    {
                        var recipe = i<validRecipes.Count ? validRecipes[i] : null;
                        if(recipe == selectedRecipe ) 
                        {
                            // Recipes move between slots as they become craftable or not, so
                            // selectedSlot follows whichever slot now shows the selected recipe.
                            selectedSlot = blacksmithSlots[i];
                        }
                        blacksmithSlots[i].CurrentRecipe = recipe;
                        blacksmithSlots[i].SetCraftable(true);
                        blacksmithSlots[i].gameObject.SetActive(true);
                    }
                    //Get UnCraftable RECIPIES
                    else if(!isCraftableFilter && i >= valids && i - valids < invalids)
                    {
                        var recipe = (i - valids) < invalidRecipes.Count ? invalidRecipes[i - valids] : null;
                        if(recipe == selectedRecipe ) 
                        {
                            selectedSlot = blacksmithSlots[i];
                        }
                        blacksmithSlots[i].CurrentRecipe = recipe;

                        blacksmithSlots[i].SetCraftable(false);
                        blacksmithSlots[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        blacksmithSlots[i].gameObject.SetActive(false);
                    }

                    // Keeps each slot's index equal to its list position after the slots are
                    // reassigned.
                    blacksmithSlots[i].slotIndex = i;
                }

                // Selected Recipe from left click
                //The selected Recipe Stuff
                bool b = false;
                // A selection that is in neither list, for instance after a tab change or
                // ingredient filter removed it, is dropped; only membership in the valid list
                // makes it craftable.
                selectedRecipeValid = false;
                foreach(var r in invalidRecipes)
                {
                    if(selectedRecipe==r)
                    {
                        b =true;
                        break;
                    }                    
                }
                foreach(var r in validRecipes)
                {
                    if(selectedRecipe==r)
                    {
                        b =true;
                        selectedRecipeValid=true;
                        // On the first frame the selection is craftable, CraftAmount(0) resets the
                        // quantity to one craft and shows the count label.
                        if(iniShowcraftAmount)
                        {
                            iniShowcraftAmount = false;
                            CraftAmount(0);
                        }
                        break;
                    }                    
                }
                selectedRecipe = b ? selectedRecipe :null;
                selectedStackDisplay.SetItemImage(selectedRecipe?.RecipeOutput.ItemType);
                selectedIngredientDisplay.SetIngredientImages(selectedRecipe);

                // Shows 0 when nothing is selected.
                selectedStackDisplay.SetStackSizeText(selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 0);

                // SetupNavigation clears controlsChanged only outside keyboard and mouse, so under
                // keyboard and mouse this check passes again every frame.
                if(window.ShownFull && !MasterUI.DialogShown && controlsChanged)
                {
                    SetupNavigation();
                }
            }
        }

        /// <summary>
        /// craftAmount equals craftAmountOF only when the quantity is not in the overflow state, so
        /// a red over-limit amount cannot be crafted.
        /// </summary>
        public void HandleSelectedRecipeClicked()
        {
            if (selectedRecipe != null && craftAmount == craftAmountOF && selectedRecipeValid)          //Added selectedRecipValid to prevent crafting whilst rapidly clicking
            {

                // Remove the recipe ingredients from our inventory:
                Inventory inventory = Game.SessionData.PlayerInventory.MainInventory;
                Inventory bankInventory = Game.SessionData.bankInventory;
                // The space check comes first, so when it fails no ingredients are removed from
                // either inventory.
                if(!InventoryUtil.CannotFitRecipeItemsIntoInventory(inventory, selectedRecipe.RecipeOutput.ItemStack, craftAmount))
                {
                    // Ingredients may be taken from both the main and bank inventories; the output
                    // goes only into the main inventory.
                    if(InventoryUtil.RemoveRecipeIngredients(inventory, bankInventory ,selectedRecipe, craftAmount))
                    {
                        // Add output item to our inventory:
                        var output = selectedRecipe.GenerateOutputItemStack();
                        // Output size is crafts times the recipe's output stack size, e.g. 4
                        // crafts of a 3-item output add 12 items.
                        output.SetStackSize(craftAmount * (selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 0));
                        Game.SessionData.PlayerInventory.MainInventory.AddItem(output);

                        craftItemAnimation.CreateAnimatedItem(selectedRecipe.OutputItem.ItemType.InventorySprite);
                        
                        SoundPlayer.PlaySound(craftSound, SoundPlayer.ChannelType.ui);
                        TransformAnimator.PlayBlinkAnimation(selectedStackDisplay.transform, 6, .2f);
                        selectedItemWhiteFx.color = new Color(1,1,1,0);

                        // Resets the quantity to one craft after a successful craft.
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

        /// <summary>
        /// Compares only counts, so rebuilding happens when children are added or removed, and
        /// indices are reassigned in child order.
        /// </summary>
        private void ValidateSlotList()
        {
            if (blacksmithSlotList.ChildList.Count != blacksmithSlots.Count)
            {
                blacksmithSlots.Clear();
                int identifier = 0;
                foreach (GameObject g in blacksmithSlotList.ChildList)
                {
                    // Searches the child and its descendants for the slot component.
                    var slot = g.GetComponentInChildren<BlacksmithCraftingUISlot>();
                    slot.slotIndex = identifier;
                    blacksmithSlots.Add(slot);
                    identifier++;
                }
            }
        }

        /// <summary>
        /// Sorts the RECIPIES through the combined inventory breakdown into two lists
        /// <para>validRecipes and inValidRecipes</para>
        /// </summary>
        public void ValidRecipeLists()
        {
            validRecipes.Clear();
            invalidRecipes.Clear();

            if(sortedRecipes==null)
            {
                return;
            }

            foreach (CraftingRecipe recipe in sortedRecipes)
            {
                // Only recipes whose Location is exactly "alchemy" are shown; string inequality
                // here is case-sensitive.
                if (recipe.Location!="alchemy")
                {
                    continue;
                }

                if(recipe.IsHidden)
                {
                    continue;
                }

                // Recipes that are not IsValid go into neither list and never get a slot.
                if(recipe.IsValid)
                {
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
        }

        /// <summary>
        /// A tick of 0 resets to one craft, positive or negative ticks step the amount. The method
        /// keeps two values: craftAmount, always within limits, and craftAmountOF, the displayed
        /// amount that may exceed the craftable maximum.
        /// </summary>
        public void CraftAmount(int i_tick)
        {
            if(selectedRecipe == null)
            {
                iniShowcraftAmount=true;
                recipeCount.enabled = false;
                return;
            }
            recipeCount.enabled = true;
            var doesBankExist = Game.SessionData.bankInventory;
            // The bank-inclusive maximum bounds the quantity; the main-only maximum only picks the
            // colour.
            var canCraftBankMax = selectedRecipe.HowManyItemsCanIMakeWith(combinedBreakdown);
            var canCraftNoBank = selectedRecipe.HowManyItemsCanIMakeWith(invBreakdown); 
            recipeCount.color = Color.white;
            if(i_tick == 0)
            {
                craftAmountOF=craftAmount = 1;
            }
            
            // Example: with a maximum of 3 and craftAmountOF at 3, a +1 tick gives 4, so the
            // overflow path shows 4 in red. A following -1 tick gives 3, which returns here, but
            // noOverflowed is false, so no step is taken and the amount settles back at 3.
            if ( craftAmountOF + i_tick  > canCraftBankMax )
            {
                noOverflowed = false;
                CraftAmountOverflow(i_tick,canCraftBankMax);
            }
            else
            {
                //allow scrolling again
                if(noOverflowed)
                {
                    // Holding Left Shift steps by 10 in the tick's direction and floors the result
                    // at 1.
                    if(Input.GetKey(KeyCode.LeftShift))
                    {
                        if(i_tick>0)
                        {
                            craftAmount +=10;
                        }
                        else
                        {
                            craftAmount -=10;
                        }
                        if(craftAmount<1)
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
                // Clamps to the craftable count, the current amount, and the stack limit divided
                // by the output size, e.g. a 99 limit with a 4-item output allows 24 crafts.
                craftAmount = Mathf.Min(canCraftBankMax,            //Recipe Limit
                    craftAmount,                                    //Current Amount
                    selectedRecipe.RecipeOutput.ItemType.StackLimit / (selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 0));   //Stack Limit
                    craftAmountOF = craftAmount;
                // The label shows items, not crafts.
                recipeCount.text = (craftAmount * (selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 0)).ToString();
                
                //CHANGE TEXT COLOR DEPENDING ON STOCK
                if(craftAmount <= canCraftNoBank)
                {
                    selectedIngredientDisplay.SetCraftAmount(craftAmount,Color.white);
                }
                else
                {
                    selectedIngredientDisplay.SetCraftAmount(craftAmount,bankUseColor);
                }
            }
        }

        /// <summary>
        /// True jumps to the largest amount allowed by ingredients and stack limit, false resets to
        /// one craft. Items whose stack limit is 1 always get one craft, and both quantity values
        /// are set equal, which leaves any overflow state.
        /// </summary>
        public void SetMinMax(bool i_MaxOrMin)
        {
            if(selectedRecipe != null)
            {
                var maxCraftable = selectedRecipe.RecipeOutput.ItemType.StackLimit;
                // Main inventory only; used just to choose the ingredient colour.
                var curMax = selectedRecipe.HowManyItemsCanIMakeWith(invBreakdown);
                if(i_MaxOrMin && maxCraftable>1)
                {
                    craftAmount = Mathf.Min(selectedRecipe.HowManyItemsCanIMakeWith(combinedBreakdown),     //Recipe Limit
                    maxCraftable / (selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 0));                //Stack Limit
                }
                else
                {
                    craftAmount = 1;
                }
                craftAmountOF = craftAmount;

                if(craftAmount <= curMax)
                {
                    selectedIngredientDisplay.SetCraftAmount(craftAmount,Color.white);
                }
                else
                {
                    selectedIngredientDisplay.SetCraftAmount(craftAmount,bankUseColor);
                }
                recipeCount.color = Color.white;
                recipeCount.text = (craftAmount * (selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 0)).ToString();
            }

        }
        /// <summary>
        /// Moves only craftAmountOF, never craftAmount, so while it stays above curMax the amount
        /// is shown in red and crafting is blocked.
        /// </summary>
        public void CraftAmountOverflow(int i_tick , int curMax)
        {
            if(i_tick == 0)
            {
                craftAmountOF=1;
            }
            if(Input.GetKey(KeyCode.LeftShift))
            {
                if(i_tick>0)
                {
                    craftAmountOF +=10;
                }
                else
                {
                    craftAmountOF -=10;
                }
                // A negative result after a Shift step is reset to 1, which the next check then
                // snaps to curMax.
                if(craftAmountOF<0)
                {
                    craftAmountOF = 1;
                }
            }
            else if (craftAmountOF + i_tick > 0)
            {
                craftAmountOF += i_tick;
            }
            // Example: with curMax 3 and craftAmountOF 5, Shift with a -1 tick gives -5, which
            // becomes 1; that is within the limit, so the amount snaps to 3 and turns white.
            if(craftAmountOF <= curMax)//number in the crafting window
            {
                craftAmountOF = curMax;
                recipeCount.color = Color.white;
                selectedIngredientDisplay.SetCraftAmount(craftAmountOF,Color.white);    //change color of ingrident amount based on overflow
            }
            else
            {
                recipeCount.color = Color.red;
                selectedIngredientDisplay.SetCraftAmount(craftAmountOF,Color.red);
            }    
            recipeCount.text = (craftAmountOF * (selectedRecipe?.RecipeOutput.ItemStack.StackSize ?? 0)).ToString();
        }
                
        public void TabChange(TabButton button)
        {
            CraftingRecipe.CraftRecipeCategory buttonTab = button.itemType;
            // A button with category None keeps the current tab.
            if(buttonTab == CraftingRecipe.CraftRecipeCategory.None)
            {
                buttonTab = tabType;
            }
            tabType = buttonTab;

            if(sortedRecipes == null)
            {
                craftingRecipeDatabase2 = SODatabase.FindFirstDatabase().SortedDatabase.GetCategory("CraftingRecipe");
                sortedRecipes =new List<CraftingRecipe>(craftingRecipeDatabase2.Count);   
            }
            // Rebuilds the list from the whole category every time, which also undoes any earlier
            // ingredient filter before it is reapplied.
            sortedRecipes.Clear();
                
            foreach(KeyValuePair<string, DatabaseElement> kp in craftingRecipeDatabase2)
            {
                CraftingRecipe recipe = (CraftingRecipe)kp.Value;
                // HasFlag includes a recipe when all of its category bits are set in the tab's
                // value, so one tab can cover several categories.
                if(buttonTab.HasFlag(recipe.craftRecipeCategory))
                {
                    sortedRecipes.Add(recipe);
                }
            }
            // Alphabetical by output display name, using string.Compare's culture-sensitive
            // ordering.
            sortedRecipes.Sort((a,b)=>string.Compare(a.OutputItem.ItemType.DisplayName , b.OutputItem.ItemType.DisplayName)); //A-Z <> Z-A)
            // Reapplies the last ingredient filter to the freshly sorted list.
            ListFilter(currentIngredientFilter);
            ValidRecipeLists();
        }

        ItemType currentIngredientFilter;
        /// <summary>
        /// Keeps only recipes that use the ingredient and appends the recipe that outputs it, if
        /// one exists, at the end. Passing null only clears the stored filter; the list keeps its
        /// current contents until TabChange rebuilds it.
        /// </summary>
        public void ListFilter(ItemType specifiedIngredient)
        {
            currentIngredientFilter = specifiedIngredient;
            
            if(specifiedIngredient!=null)
            {
                var temprecipe = sortedRecipes.Find(recipe=>recipe.OutputItem.ItemType == specifiedIngredient);
                sortedRecipes.RemoveAll(recipe=>!recipe.ContainsIngredient(specifiedIngredient));
                if(temprecipe!=null)
                {
                    sortedRecipes.Add(temprecipe);
                }
            }
        }
        public void ListFilterNull()
        {
            ListFilter(null);
        }        
        /// <summary>
        /// Toggle 0 is invOnly
        /// Toggle 1 is bankInv
        /// </summary>
        public void UseBankInventory(bool i_toggle)
        {
            condisderBankInCrafting = i_toggle;
        }   
        /// <summary>
        /// The quantity as displayed, which may exceed the craftable maximum while overflowed.
        /// </summary>
        int craftAmountOF;
        /// <summary>
        /// False right after an overflow, so the next in-range tick snaps back instead of stepping.
        /// </summary>
        bool noOverflowed = false;
        /// <summary>
        /// When true, Update hides uncraftable recipes instead of listing them after the craftable
        /// ones.
        /// </summary>
        bool isCraftableFilter = false;
        public void IsCraftable(bool i_toggle)
        {
            isCraftableFilter = i_toggle;
        }
        public void OnShowAnimationEnd()
        {
            SoundPlayer.PlaySound(craftSound, SoundPlayer.ChannelType.ui);
        }

        /// <summary>
        /// Update fills active slots contiguously from index 0, so the selected slot's list index
        /// is also its position among the active slots counted here.
        /// </summary>
        public void ScrollToSelected(bool quickScroll = false)
        {
            int slotIndex = -1;
            if(selectedSlot)
            {
                slotIndex = blacksmithSlots.IndexOf(selectedSlot);
            }
            if(slotIndex > -1)
            {
                int slotCount = 0;
                for(int i = 0; i < blacksmithSlots.Count; i++)
                {
                    if(blacksmithSlots[i].gameObject.activeSelf)
                    {
                        slotCount++;
                    }
                }
                if(slotCount > 0)
                {
                    scrollRectAutoScroller.ScrollToIndex(slotIndex, slotCount, quickScroll);
                }
            }
        }

        [SerializeField] private AnimatedItemUIController craftItemAnimation;

        /// <summary>
        /// Links each active slot up and down to its active neighbours only. The starting slot is
        /// the selected slot, or slot 0 when there is none. Under keyboard and mouse it returns
        /// before clearing controlsChanged.
        /// </summary>
        private void SetupNavigation()
        {
            if(Singleton<UIInputManager>.Current.IsKeyboardAndMouse())
            {
                return;
            }
            controlsChanged = false;

            // Determine valid slots and their order
            var navSlots = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>();
            int validSlotCount = 0;
            for(int i = 0; i < blacksmithSlots.Count; i++)
            {
                BlacksmithCraftingUISlot currSlot = blacksmithSlots[i];
                if(currSlot.gameObject.activeSelf)
                {
                    validSlotCount ++;
                    BlacksmithCraftingUISlot upSlot = i > 0 ? blacksmithSlots[i - 1] : null;
                    BlacksmithCraftingUISlot downSlot = i < blacksmithSlots.Count - 1 ? blacksmithSlots[i + 1] : null;
                    var newNavDirs = new List<UIInputNavigation>();
                    if(upSlot != null && upSlot.gameObject.activeSelf)
                    {
                        newNavDirs.Add(new UIInputNavigation(UIInputNavigation.Direction.up, upSlot));
                    }
                    if(downSlot != null && downSlot.gameObject.activeSelf)
                    {
                        newNavDirs.Add(new UIInputNavigation(UIInputNavigation.Direction.down, downSlot));
                    }
                    navSlots.Add(currSlot, newNavDirs);
                }
            }
            IUIInputNavigable firstSlot = null;
            if(validSlotCount > 0)
            {
                firstSlot = selectedSlot;
                if(firstSlot == null)
                {
                    firstSlot = blacksmithSlots[0];
                }
            }
            else
            {
                // With no active slots, the selection is cleared and the definition is still
                // installed with a null starting slot.
                Singleton<UIInputManager>.Current.Select(null);
            }
            Singleton<UIInputManager>.Current.UseUIInputDefinition(new UIInputDefinition(navSlots, firstSlot, uiInputActions));
        }
    }
}
