// J31: the main menu screen (MainMenu): splash line, version, profile slots, web links and quit.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Each run prepares a saved profile on disk, starts the program into the main menu scene and
    /// then checks several things in turn: the menu's text, its profile slots, its timed visuals,
    /// the link prompts and the quit request.
    /// </summary>
    public class MainMenuScreenTests : StartTest
    {
        [Fact]
        public void MainMenuShowsSplashVersionSlotsOpensLinksAfterAskingAndQuits()
        {
            // The folder has to exist before File.Create, which does not create missing
            // directories, and the file has to be written before StartProgram so the start finds
            // it.
            Directory.CreateDirectory(Path.Combine(DataPath, "Profiles"));
            var saved = new PlayerProfile();
            saved.SetCharacterName("Notrea");
            saved.bankGold = 42;
            // Profile files are numbered from 1 while slots are numbered from 0, so Profile2.dat
            // fills slot index 1. Slots 0 and 2 stay empty, as the asserts below expect.
            using (FileStream f = File.Create(Path.Combine(DataPath, "Profiles", "Profile2.dat")))
            {
                new BinaryFormatter().Serialize(f, saved);
            }
            // Defines is set before StartProgram because the scene builder registered by
            // UseMainMenuScene reads this field only when the MainMenu scene is built.
            Defines = MakeDefines();
            BeforeStart = UseMainMenuScene;
            StartProgram();
            EngineHost.Step();

            // The splash line comes from the streaming assets file, so the test only requires that
            // it is one of that file's lines, not a particular one.
            string[] splashes = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Splashes.txt"));
            Assert.Contains(Menu.Menu.splashTextRend.text, splashes);
            Assert.Equal(Application.version, Menu.Menu.versionText.text);
            Assert.False(Menu.DrillPod.activeSelf);

            Assert.True(Menu.Slots[0].Empty);
            Assert.True(Menu.Slots[0].transform.Find("Empty").gameObject.activeSelf);
            Assert.False(Menu.DeleteButtons[0].activeSelf);
            Assert.False(Menu.Slots[1].Empty);
            Assert.Equal("Notrea", ((TMPro.TextMeshProUGUI)Get(Menu.Slots[1], "labelProfile")).text);
            // A profile that has never been played shows "The Beginning" as its progress, and its
            // bank gold as the plain number.
            Assert.Equal("The Beginning", ((TMPro.TextMeshProUGUI)Get(Menu.Slots[1], "labelProgress")).text);
            Assert.Equal("42", ((TMPro.TextMeshProUGUI)Get(Menu.Slots[1], "labelGold")).text);
            Assert.True(Menu.DeleteButtons[1].activeSelf);
            Assert.True(Menu.Slots[2].Empty);

            // The drill pod comes after 2 s, the logo animation after 7 s.
            EngineHost.Step(130);
            Assert.True(Menu.DrillPod.activeSelf);
            EngineHost.Step(320);
            Assert.Equal(Animator.StringToHash("show"), Menu.Menu.mainAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash);

            // A link asks first: "No" opens nothing, "Yes" opens it.
            Menu.Menu.OpenBrowserWithPrompt("https://example.org/discord");
            EngineHost.Step(30);
            // The prompting call opens nothing until a button is pressed, so after No the URL list
            // must still be empty.
            Assert.True(MessageBox.IsShown());
            Assert.Contains("https://example.org/discord", Menu.Box.labelMessage.text);
            HostInput.PointerClick(Menu.Box.buttonNo.gameObject);
            Assert.Empty(EngineHost.OpenedUrls);
            EngineHost.Step(30);
            Assert.False(Menu.Box.gameObject.activeSelf);
            // Once the box has closed, the No path must leave the time scale at 1.
            Assert.Equal(1f, Time.timeScale);

            Menu.Menu.OpenBrowserWithPrompt("https://example.org/discord");
            EngineHost.Step(30);
            HostInput.PointerClick(Menu.Box.buttonYes.gameObject);
            Assert.Equal(new[] { "https://example.org/discord" }, EngineHost.OpenedUrls);

            // OpenBrowser records the URL at once with no step or prompt in between, so it becomes
            // the second entry after the confirmed link.
            Menu.Menu.OpenBrowser("https://example.org/steam");
            Assert.Equal("https://example.org/steam", EngineHost.OpenedUrls[1]);

            Assert.False(EngineHost.QuitRequested);
            // The quit is observed only through the host's QuitRequested flag, which is false
            // before ExitGame and true after it.
            Menu.Menu.ExitGame();
            Assert.True(EngineHost.QuitRequested);
        }
    }
}
