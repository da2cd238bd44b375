// J3: profiles in the main menu: create (with CharacterCreation), delete, select; saved with BinaryFormatter and loaded at the next start.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using BelowTheStone.InventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Covers the profile slots end to end. Profiles are written to disk as an earlier session
    /// would write them, changed through the menu's slots, confirmation boxes and character
    /// creation, and then read back after a restart.
    /// </summary>
    public class ProfileTests : StartTest
    {
        /// <summary>
        /// Files are numbered from 1 and slots from 0. For example, slot index 1 maps to
        /// Profile2.dat, which is why DeleteButtons[1] removes ProfileFile(2).
        /// </summary>
        string ProfileFile(int n) => Path.Combine(DataPath, "Profiles", "Profile" + n + ".dat");

        /// <summary>
        /// Reads the text of one of a slot's non-public label fields through Get, for example
        /// "labelGold".
        /// </summary>
        static string Label(ProfileSlot slot, string label) => ((TextMeshProUGUI)Get(slot, label)).text;

        /// <summary>
        /// The registration runs inside BeforeStart, so every start, including the one inside
        /// Restart, registers the items and builds fresh defines before the menu scene is built.
        /// </summary>
        void UseMenuWithItems()
        {
            BeforeStart = () =>
            {
                ItemType[] items = RegisterItems("copper_ore", "iron_helmet");
                Defines = MakeDefines();
                // A fresh game gets the helmet as head armour and 3 copper ore. The tests later
                // find both in a created profile.
                Defines.freshGameEquipment.head = items[1];
                Defines.freshGameEquipment.inventory = new[] { new ItemStack(items[0], 3) };
                UseMainMenuScene();
            };
        }

        /// <summary>
        /// Writes a profile with BinaryFormatter in the same form that ReadProfileFile reads. It
        /// has to be called before StartProgram so the start loads it.
        /// </summary>
        void SaveBefore(int n, PlayerProfile profile)
        {
            Directory.CreateDirectory(Path.Combine(DataPath, "Profiles"));
            using (FileStream f = File.Create(ProfileFile(n)))
            {
                new BinaryFormatter().Serialize(f, profile);
            }
        }

        /// <summary>
        /// Waits for the box and asserts that it is shown, then clicks Yes and steps again. The
        /// box's closing and whatever Yes starts have run before the caller asserts.
        /// </summary>
        void Yes()
        {
            EngineHost.Step(30);
            Assert.True(MessageBox.IsShown());
            HostInput.PointerClick(Menu.Box.buttonYes.gameObject);
            EngineHost.Step(30);
        }

        /// <summary>
        /// Clicking an empty slot opens the character creation window. The wait lets the window
        /// reach its fully shown state before the test types into it.
        /// </summary>
        void OpenCharacterCreation(int slot)
        {
            HostInput.PointerClick(Menu.Slots[slot].gameObject);
            EngineHost.Step(30);
            Assert.True(((Window)Get(Menu.Creation, "window")).ShownFull);
        }

        [Fact]
        public void CreateDeleteSelectProfilesAndLoadThemAtNextStart()
        {
            var veteran = new PlayerProfile();
            veteran.SetCharacterName("Holgroul");
            veteran.bankGold = 250;
            // An unlocked bank slot at index 2, checked again both on the session and after the
            // restart.
            veteran.bankSlots[2] = true;
            veteran.totalDeaths = 3;
            veteran.totalCaveEmbarks = 5;
            veteran.totalSuccessfulEmbarks = 4;
            veteran.totalMissionsCompleted = 2;
            veteran.eventsData.tutorialFinished = true;
            veteran.playerInventoryMain.slots.Add(new SaveData.ItemData { id = "copper_ore", count = 7 });
            // Four null entries put the ore stack at bank index 4, which GetStack(4) and slots[4]
            // read below.
            veteran.bankInventory.slots.AddRange(new SaveData.ItemData[] { null, null, null, null, new SaveData.ItemData { id = "copper_ore", count = 20 } });
            SaveBefore(3, veteran);
            var other = new PlayerProfile();
            other.SetCharacterName("Notrea");
            SaveBefore(2, other);
            UseMenuWithItems();
            StartProgram();
            Menu.Options.Show_Profiles();
            EngineHost.Step(30);
            Assert.Equal("Holgroul", Label(Menu.Slots[2], "labelProfile"));
            Assert.Equal("250", Label(Menu.Slots[2], "labelGold"));

            // Create: an empty slot makes a profile "Dwarf", made active, and opens the character creation.
            OpenCharacterCreation(0);
            // Opening slot 0 writes Profile1.dat at once with the default name "Dwarf", before
            // anything is confirmed, and makes that profile the active one.
            Assert.Equal("Dwarf", ReadProfileFile(ProfileFile(1)).characterDescription.characterName);
            Assert.Same(ProfileManager.GetPlayerProfile(0), ProfileManager.ActiveProfile);
            ((TMP_InputField)Get(Menu.Creation, "inputName")).text = "Gromblook";
            ((ValueSelector)Get(Menu.Creation, "selectorHair")).SetValue(1);
            ((ValueSelector)Get(Menu.Creation, "selectorBeard")).SetValue(0);
            ((ValueSelector)Get(Menu.Creation, "selectorBody")).SetValue(1);
            // Colour child 1 is the second colour that MakeDefines adds, "brown", which is read
            // back from the profile after the restart.
            HostInput.PointerClick(((Transform)Get(Menu.Creation, "colorsHolder")).GetChild(1).gameObject);
            HostInput.PointerClick(Menu.ConfirmCharacterButton);
            Assert.Contains("Gromblook", Menu.Box.labelMessage.text);
            Yes();
            Assert.False(Menu.Creation.gameObject.activeSelf);
            Assert.Equal("Gromblook", Label(Menu.Slots[0], "labelProfile"));
            Assert.Equal("The Beginning", Label(Menu.Slots[0], "labelProgress"));
            Assert.Equal("Gromblook", ReadProfileFile(ProfileFile(1)).characterDescription.characterName);

            // Delete slot 2 after confirming.
            HostInput.PointerClick(Menu.DeleteButtons[1]);
            Yes();
            Assert.False(File.Exists(ProfileFile(2)));
            Assert.True(Menu.Slots[1].Empty);

            // Select slot 3: the session holds the profile's data; saved again after play.
            HostInput.PointerClick(Menu.Slots[2].gameObject);
            Yes();
            SessionData session = Game.SessionData;
            Assert.Same(ProfileManager.GetPlayerProfile(2), ProfileManager.ActiveProfile);
            Assert.Equal(250, session.BankGold);
            Assert.Equal(3, session.TotalDeaths);
            Assert.True(session.bankSlotsUnlocked[2]);
            Assert.Equal(7, session.PlayerInventory.MainInventory.GetStack(0).StackSize);
            Assert.Equal("copper_ore", session.bankInventory.GetStack(4).ItemType.NameID);
            // The loading screen then takes a finished tutorial to the kingdom.
            Assert.Equal("KingdomScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // Gold is changed on the session, and SaveActiveProfile carries it into the file: 250
            // + 50 reads back as 300 after the restart.
            session.bankGold += 50;
            ProfileManager.SaveActiveProfile();

            Restart();

            PlayerProfile created = ProfileManager.GetPlayerProfile(0);
            Assert.Equal("Gromblook", created.characterDescription.characterName);
            Assert.Equal(1, created.characterDescription.hairIndex);
            Assert.Equal(0, created.characterDescription.beardIndex);
            Assert.Equal(1, created.characterDescription.bodyIndex);
            Assert.Equal("brown", created.characterDescription.hairColorId);
            Assert.Equal("iron_helmet", created.playerInventoryArmor.slots[0].id);
            Assert.Equal(3, created.playerInventoryMain.slots[0].count);
            // The deleted slot stays null after the restart because its file is gone.
            Assert.Null(ProfileManager.GetPlayerProfile(1));
            Assert.True(Menu.Slots[1].Empty);
            PlayerProfile loaded = ProfileManager.GetPlayerProfile(2);
            Assert.Equal("Holgroul", loaded.characterDescription.characterName);
            Assert.Equal(300, loaded.bankGold);
            Assert.True(loaded.bankSlots[2]);
            Assert.Equal((3, 5, 4, 2), (loaded.totalDeaths, loaded.totalCaveEmbarks, loaded.totalSuccessfulEmbarks, loaded.totalMissionsCompleted));
            Assert.Equal(7, loaded.playerInventoryMain.slots[0].count);
            Assert.Equal(20, loaded.bankInventory.slots[4].count);
            Assert.Equal("300", Label(Menu.Slots[2], "labelGold"));
            // The saved stats now show a progress other than "The Beginning" for this profile.
            Assert.Equal("Cave Layer 1", Label(Menu.Slots[2], "labelProgress"));

            // A profile still in the tutorial loads with its fresh set of equipment once.
            Menu.Options.Show_Profiles();
            EngineHost.Step(30);
            // Slot 0 still has the tutorial open. The bag must hold exactly one stack of 3 and an
            // empty second slot, so the fresh equipment is not added a second time on top of the
            // saved stack.
            HostInput.PointerClick(Menu.Slots[0].gameObject);
            Yes();
            Inventory bag = Game.SessionData.PlayerInventory.MainInventory;
            Assert.Equal(3, bag.GetStack(0).StackSize);
            Assert.True(bag.GetSlot(1).IsEmpty);
        }

        /// <summary>
        /// Covers the No path of the confirmation and the saving of an empty name. The No path must
        /// keep the window open and leave the file as it is.
        /// </summary>
        [Fact]
        public void DecliningKeepsTheCreationOpenAndAnEmptyNameIsSavedEmpty()
        {
            UseMenuWithItems();
            StartProgram();
            Menu.Options.Show_Profiles();
            EngineHost.Step(30);
            OpenCharacterCreation(1);

            ((TMP_InputField)Get(Menu.Creation, "inputName")).text = "";
            HostInput.PointerClick(Menu.ConfirmCharacterButton);
            EngineHost.Step(30);
            HostInput.PointerClick(Menu.Box.buttonNo.gameObject);
            EngineHost.Step(30);
            Assert.True(Menu.Creation.gameObject.activeSelf);
            // After No the file still holds the default name that was written when the slot was
            // opened.
            Assert.Equal("Dwarf", ReadProfileFile(ProfileFile(2)).characterDescription.characterName);

            HostInput.PointerClick(Menu.ConfirmCharacterButton);
            Yes();
            Assert.False(Menu.Creation.gameObject.activeSelf);
            // Yes stores the empty string as typed. It is not replaced by the default name, and
            // the slot label shows it empty too.
            Assert.Equal("", ReadProfileFile(ProfileFile(2)).characterDescription.characterName);
            Assert.Equal("", Label(Menu.Slots[1], "labelProfile"));
        }
    }
}
