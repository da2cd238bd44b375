// J9 Crafting at the blacksmith (BlacksmithCraftingUI) and the alchemist (AlchemyCraftingUI).
using BelowTheStone.InventorySystem;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public class CraftingTests : KingdomTest
    {
        [Fact]
        public void RecipesOfTheLocationCraftFromTheBagThenTheBank()
        {
            ItemType iron = Item("iron", 5), coal = Item("coal", 2), sword = Item("sword", 50, 5), axe = Item("axe", 40, 1);
            ItemType herb = Item("herb", 1), potion = Item("potion", 8);
            var hidden = Recipe("hidden_sword", "blacksmith", sword, 1, (1, coal));
            Set(hidden, "isHidden", true);
            var swordRecipe = Recipe("sword", "blacksmith", sword, 1, (2, iron), (1, coal));
            World(iron, coal, sword, axe, herb, potion, hidden, swordRecipe,
                Recipe("axe", "blacksmith", axe, 1, (6, iron)),
                Recipe("broken", "blacksmith", axe, 1),
                Recipe("potion", "alchemy", potion, 2, (3, herb)));
            var smith = Crafting<BlacksmithCraftingUI>("Blacksmith UI", 4);
            var alchemist = Crafting<AlchemyCraftingUI>("Alchemist UI", 4);
            Bag.AddNewItem(iron, 3);
            Bag.AddNewItem(coal, 1);
            Bank.AddNewItem(iron, 2);
            Bank.AddNewItem(coal, 5);
            Bank.AddNewItem(herb, 7);
            EngineHost.Step();
            var tab = new GameObject("Tab", typeof(TabButton)).GetComponent<TabButton>();
            tab.itemType = BelowTheStone.Crafting.CraftingRecipe.CraftRecipeCategory.Blacksmith;
            smith.TabChange(tab);
            smith.OnShow();
            EngineHost.Step();

            // Craftable first, then the rest; hidden, invalid and alchemy recipes are left out.
            Assert.Equal(new[] { "Sword", "Axe" }, RecipeNames(smith));
            var slots = ((ChildObjectList)Get(smith, "blacksmithSlotList")).ChildList;

            // The axe needs 6 iron of the 5 held: nothing is crafted.
            HostInput.PointerClick(slots[1]);
            EngineHost.Step();
            Press("<Keyboard>/enter");
            Assert.Equal(0, Count(Bag, axe));
            Assert.Equal(3, Count(Bag, iron));

            // Two swords can be made from bag and bank together; crafting them drains the bag first.
            HostInput.PointerClick(slots[0]);
            EngineHost.Step();
            Press("<Keyboard>/rightArrow");
            Assert.Equal("2", Text(smith, "recipeCount"));
            Press("<Keyboard>/enter");
            Assert.Equal(2, Count(Bag, sword));
            Assert.Equal(0, Count(Bag, iron));
            Assert.Equal(0, Count(Bag, coal));
            Assert.Equal(1, Count(Bank, iron));
            Assert.Equal(4, Count(Bank, coal));
            Assert.Equal(new[] { "Axe", "Sword" }, RecipeNames(smith)); // none craftable now, by name

            // A recipe short of its first ingredient is not paid for, though its last one is there.
            Assert.False(InventoryUtil.RemoveRecipeIngredients(Bag, Bank, swordRecipe));

            // The alchemist lists only its own recipe, and makes 2 potions per 3 herbs.
            smith.gameObject.SetActive(false);
            alchemist.OnShow();
            EngineHost.Step();
            Assert.Equal(new[] { "Potion" }, RecipeNames(alchemist));
            HostInput.PointerClick(((ChildObjectList)Get(alchemist, "blacksmithSlotList")).ChildList[0]);
            EngineHost.Step();
            Press("<Keyboard>/enter");
            Assert.Equal(2, Count(Bag, potion));
            Assert.Equal(4, Count(Bank, herb));
        }
    }
}
