// J8 Bank: moving stacks between the bag and the bank (BankUI, InventoryUISlotInteraction), buying a
// locked slot group (BankLockedSlot) and switching tabs.
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public class BankTests : KingdomTest
    {
        [Fact]
        public void StacksMoveOnlyIntoUnlockedGroupsAndTabsOpenInOrder()
        {
            ItemType gem = Item("gem", 10), ore = Item("ore", 4), rope = Item("rope", 1);
            World(gem, ore, rope);
            var bank = BankWindow(40, 50, 60, 70, 80);
            Bag.AddNewItem(gem, 5);
            Bag.AddNewItem(ore, 3);
            foreach (int i in new[] { 1, 2, 12, 13, 14, 24, 25, 26 })
            {
                Bank.AddNewItemToSlot(rope, 99, i); // the rest of the first 3x3 group is full
            }
            Session.bankGold = 100;
            EngineHost.Step();
            ((Window)Get(bank, "window")).Show();
            EngineHost.Step(20);
            Assert.True(BankUI.IsBankActive());

            // Quick move into the bank: the gem takes the group's last free slot, the ore finds none.
            ClickSlot(Hotbar[0], quickMove: true);
            ClickSlot(Hotbar[1], quickMove: true);
            Assert.Equal(5, Bank.GetStack(0).StackSize);
            Assert.True(Bag.GetSlot(0).IsEmpty);
            Assert.Equal(3, Count(Bag, ore));

            // Buy the second group (50 gold) through its overlay and the confirmation box.
            var locks = Locks(bank);
            Assert.True(locks[1].IsLocked);
            HostInput.PointerClick(locks[1].gameObject);
            HostInput.PointerClick(Box.buttonYes.gameObject);
            EngineHost.Step();
            Assert.Equal(50, Session.bankGold);
            Assert.False(locks[1].IsLocked);
            ClickSlot(Hotbar[1], quickMove: true);
            Assert.Equal(3, Count(Bank, ore));
            Assert.Equal(ore, Bank.GetStack(3).ItemType);

            // Withdraw the gem by quick-moving it off its bank slot.
            var bankSlots = ((ChildObjectList)Get(bank, "bankSlotList")).ChildList;
            ClickSlot(bankSlots[0].GetComponent<InventoryUISlotInteraction>(), quickMove: true);
            Assert.Equal(5, Count(Bag, gem));
            Assert.True(Bank.GetSlot(0).IsEmpty);

            // The second tab stays shut until all groups of the first are unlocked.
            var tab1 = ((SimpleButton[])Get(bank, "slotButtons"))[1];
            HostInput.PointerClick(tab1.gameObject);
            Assert.Equal("Bank Slot", Box.labelTitle.text);
            Assert.Same(Bank.GetSlot(0), bankSlots[0].GetComponent<InventoryUISlot>().CurrentSlot);
            HostInput.PointerClick(Box.buttonOk.gameObject);
            for (int i = 2; i < 8; i++)
            {
                Session.UnlockBankSlot(i);
            }
            HostInput.PointerClick(tab1.gameObject);
            Assert.Same(Bank.GetSlot(72), bankSlots[0].GetComponent<InventoryUISlot>().CurrentSlot);
            Assert.True(locks[0].IsLocked);
        }

        [Fact]
        public void ALockedGroupIsNotUnlockedWithoutItsGold()
        {
            World();
            var bank = BankWindow(40, 50, 60, 70, 80);
            Session.bankGold = 30;
            EngineHost.Step();
            var locks = Locks(bank);

            // Too little gold: a notice instead of the confirmation.
            HostInput.PointerClick(locks[1].gameObject);
            Assert.Equal("Not enough coins", Box.labelTitle.text);
            HostInput.PointerClick(Box.buttonOk.gameObject);

            // Gold gone by the time the purchase is confirmed: the group stays locked.
            Session.bankGold = 60;
            HostInput.PointerClick(locks[1].gameObject);
            Session.bankGold = 10;
            HostInput.PointerClick(Box.buttonYes.gameObject);
            Assert.Equal(10, Session.bankGold);
            Assert.False(Session.BankSlotUnlocked(1));
            Assert.True(locks[1].IsLocked);
        }
    }
}
