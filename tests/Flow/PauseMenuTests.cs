/*
 * Drives the kingdom scene's pause menu through the engine host with simulated keys and clicks.
 * Escape opens and closes it while Game.Paused and Time.timeScale follow. The Quit button asks
 * through the message box before leaving, and the demo countdown ends on the thank-you window.
 * Each test registers scene builders before StartGame, because a scene's objects are only built
 * when that scene loads. The builders fill the pause field, so it can be read only after the
 * kingdom has been stepped into.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    public class PauseMenuTests : FlowTest
    {
        /// <summary>
        /// Assigned inside the KingdomScene builder, so it stays null until that scene has loaded.
        /// </summary>
        private PauseMenuCanvas pause;

        private void InKingdom()
        {
            // StartGame's first Step loads MainMenu, so it needs a builder even though these tests
            // never look at it.
            EngineHost.RegisterScene("MainMenu", () => State(GameState.Type.mainMenu));
            EngineHost.RegisterScene("KingdomScene", () =>
            {
                pause = GameScene(GameState.Type.kingdom);
                // the Quit button's OnClick, as wired in the scene
                var onClick = new UnityEvent();
                onClick.AddListener(pause.QuitToMainMenu);
                // OnClick is set by reflection, so a pointer click on the Quit button reaches
                // QuitToMainMenu through the button's own event.
                Set(pause.transform.Find("Window/Main Menu Options/Menu Label Button - Quit").GetComponent<MenuLabelButton>(), "OnClick", onClick);
            });
            StartGame();
            // This step loads MainMenu; the step after LoadGameState loads KingdomScene and builds
            // the pause canvas.
            EngineHost.Step();
            BelowTheStoneMainLogic.LoadGameState(GameState.Type.kingdom);
            EngineHost.Step();
        }

        /// <summary>
        /// One frame with the key held lets input see the press; the 20 frames after the release
        /// let the resulting show, hide or scene load finish before the caller asserts.
        /// </summary>
        private static void Key(string key)
        {
            HostInput.Press(key);
            EngineHost.Step();
            HostInput.Release(key);
            EngineHost.Step(20);
        }

        private void OpenAndQuit()
        {
            Key("<Keyboard>/escape");
            // The window must be fully shown before the click, so the click reaches a live Quit
            // button.
            Assert.True(pause.window.ShownFull);
            HostInput.PointerClick(pause.transform.Find("Window/Main Menu Options/Menu Label Button - Quit").gameObject);
            EngineHost.Step(20);
        }

        [Fact]
        public void EscapePausesAndResumes()
        {
            InKingdom();
            Assert.False(pause.window.Visible);

            Key("<Keyboard>/escape");
            Assert.True(pause.window.ShownFull);
            // Pausing sets Time.timeScale to 0, and resuming restores it to 1.
            Assert.True(Game.Paused);
            Assert.Equal(0f, Time.timeScale);

            Key("<Keyboard>/escape");
            Assert.False(pause.window.Visible);
            // A closed window is also deactivated, not only invisible.
            Assert.False(pause.window.gameObject.activeSelf);
            Assert.False(Game.Paused);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("", Exceptions);
        }

        [Fact]
        public void QuitToMainMenuAsksFirst()
        {
            InKingdom();

            // declined: the box and the pause menu close, the game goes on
            OpenAndQuit();
            // GameScene builds exactly one message box, so a type search finds it.
            MessageBox box = Object.FindObjectOfType<MessageBox>();
            Assert.True(MessageBox.IsShown());
            Assert.Equal("Quit to Main Menu", box.labelTitle.text);
            Assert.Equal("Are you sure? Your progress will be saved.", box.labelMessage.text);
            // A question shows Yes and No and hides Ok.
            Assert.True(box.buttonYes.gameObject.activeSelf);
            Assert.False(box.buttonOk.gameObject.activeSelf);
            HostInput.PointerClick(box.buttonNo.gameObject);
            EngineHost.Step(20);
            Assert.False(box.Visible);
            Assert.False(pause.window.Visible);
            Assert.False(Game.Paused);
            Assert.Equal("KingdomScene", ActiveScene);

            // confirmed (UI/Confirm): the main menu loads, unpaused
            OpenAndQuit();
            Assert.True(MessageBox.IsShown());
            // Enter answers Yes without a click, and the main menu load completes within Key's 20
            // trailing frames.
            Key("<Keyboard>/enter");
            Assert.Equal("MainMenu", ActiveScene);
            Assert.Equal(GameState.Type.mainMenu, BelowTheStoneMainLogic.CurrentGameState);
            Assert.False(Game.Paused);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("", Exceptions);
        }

        /// <summary>
        /// The kingdom here also holds an inactive ThankYouForPlaying window and a MasterUI that
        /// references it.
        /// </summary>
        [Fact]
        public void DemoCountdownRunsDownToTheThankYouScreen()
        {
            ThankYouForPlaying thanks = null;
            EngineHost.RegisterScene("MainMenu", () => State(GameState.Type.mainMenu));
            EngineHost.RegisterScene("KingdomScene", () =>
            {
                pause = GameScene(GameState.Type.kingdom);
                thanks = Make<ThankYouForPlaying>("Thank You For Playing", w => w.demoCountdown = Label("Countdown", w.transform));
                thanks.gameObject.SetActive(false);
                MasterUIObjects(thanks);
            });
            StartGame();
            EngineHost.Step();
            BelowTheStoneMainLogic.LoadGameState(GameState.Type.kingdom);
            // Two steps: one loads the kingdom and one lets its objects start, after which the
            // countdown label shows the 30-minute demo length as "30:00".
            EngineHost.Step(2);
            Assert.Equal(30, BelowTheStoneMainLogic.demoSessionDuraion);
            Assert.Equal("30:00", thanks.demoCountdown.text);
            Assert.True(thanks.demoCountdown.transform.parent.gameObject.activeSelf);

            // Each frame now lasts 60 s, so each step removes one minute: 10 steps take 30:00 to
            // 20:00, and 20 more reach zero, which shows the window and pauses. Dispose restores
            // 1/60.
            EngineHost.FrameTime = 60f;
            EngineHost.Step(10);
            Assert.Equal("20:00", thanks.demoCountdown.text);
            Assert.False(thanks.Visible);

            EngineHost.Step(20);
            Assert.True(thanks.Visible);
            Assert.True(Game.Paused);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("", Exceptions);
        }
    }
}
