// J7 Shop: buying from the shopkeeper (ShopkeepUI) and selling to it (ShopkeepItemSell).
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public class ShopTests : KingdomTest
    {
        [Fact]
        public void BuyingTakesGoldAndStockAndSellingGivesThemBack()
        {
            ItemType gem = Item("gem", 10, 5), ore = Item("ore", 4), rope = Item("rope", 2);
            World(gem, ore, rope);
            var shop = Shop(0.5f, 3, Stock(gem, -1, 30), Stock(ore, 2, 4), Stock(rope, 5, 1, 0f));
            Session.bankGold = 100;
            EngineHost.Step(2);
            shop.OnShow();

            // The stock lines that made their roll, one slot each (the editor's third slot goes).
            var slots = ShopSlots(shop);
            Assert.Equal(new[] { "Gem", "Ore" }, slots.Select(s => Text(s, "itemNameText")));
            ShopkeepUISlot Shown(ItemType t) => ShopSlots(shop).First(s => s.currentItem.itemType == t);

            // Gem: 100 gold at 30 each allows 3, whatever the up presses ask.
            HostInput.PointerClick(Shown(gem).gameObject);
            EngineHost.Step();
            for (int i = 0; i < 4; i++)
            {
                Press("<Keyboard>/upArrow");
            }
            Assert.Equal("3", Text(shop, "selectedStockCount"));
            Assert.Equal("90", Text(shop, "costTotalText"));
            Press("<Keyboard>/enter");
            Assert.Equal(10, Session.bankGold);
            Assert.Equal(3, Count(Bag, gem));

            // Ore: max is capped by the 2 in stock; buying empties the stock.
            HostInput.PointerClick(Shown(ore).gameObject);
            EngineHost.Step();
            Press("<Keyboard>/rightArrow");
            Assert.Equal("2", Text(shop, "selectedStockCount"));
            Press("<Keyboard>/enter");
            Assert.Equal(2, Session.bankGold);
            Assert.Equal(2, Count(Bag, ore));
            Assert.Equal("0", Text(Shown(ore), "totalStockText"));

            // Not enough gold for a gem: nothing is bought.
            HostInput.PointerClick(Shown(gem).gameObject);
            EngineHost.Step();
            Press("<Keyboard>/enter");
            Assert.Equal(2, Session.bankGold);
            Assert.Equal(3, Count(Bag, gem));

            // Selling: pick the gem and ore stacks, confirm, and they go back to the shop for half their value.
            shop.SetToSelling();
            ClickSlot(Hotbar[0]);
            ClickSlot(Hotbar[1]);
            Assert.Equal("19", Text(ShopkeepItemSell.Current, "sellTotalText"));
            Press("<Keyboard>/enter");
            Assert.True(Box.gameObject.activeSelf);
            HostInput.PointerClick(Box.buttonYes.gameObject);
            EngineHost.Step();
            Assert.Equal(2 + 19, Session.bankGold);
            Assert.Equal(0, Count(Bag, gem));
            Assert.Equal(0, Count(Bag, ore));
            Assert.Equal("2", Text(Shown(ore), "totalStockText"));
        }

        [Fact]
        public void TheAmountStepsByTenWithShiftAndStopsAtTheStackLimit()
        {
            ItemType torch = Item("torch", 1, 25);
            World(torch);
            var shop = Shop(1f, 0, Stock(torch, 40, 2));
            Session.bankGold = 1000;
            EngineHost.Step(2);
            shop.OnShow();
            HostInput.PointerClick(ShopSlots(shop)[0].gameObject);
            EngineHost.Step();

            HostInput.Press("<Keyboard>/leftShift");
            Press("<Keyboard>/upArrow");
            Assert.Equal("11", Text(shop, "selectedStockCount"));
            Press("<Keyboard>/upArrow");
            Press("<Keyboard>/upArrow");
            Assert.Equal("25", Text(shop, "selectedStockCount"));
            for (int i = 0; i < 3; i++)
            {
                Press("<Keyboard>/downArrow");
            }
            Assert.Equal("1", Text(shop, "selectedStockCount"));
            HostInput.Release("<Keyboard>/leftShift");
            EngineHost.Step();
            shop.OnUpOrDownTickButtonPressed(1);
            Assert.Equal("2", Text(shop, "selectedStockCount"));
            Assert.Equal("4", Text(shop, "costTotalText"));
            Press("<Keyboard>/enter");
            Assert.Equal(996, Session.bankGold);
            Assert.Equal(2, Count(Bag, torch));
            Assert.Equal("38", Text(ShopSlots(shop)[0], "totalStockText"));
        }
    }
}
