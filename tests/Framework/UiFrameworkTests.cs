// J28: windows, the HUD's master UI, tabs, buttons and selectors, gamepad navigation, prompts, labels and cursor.
using System.Collections.Generic;
using BelowTheStone.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace BelowTheStone.Tests
{
    /// <summary>
    /// Drives the HUD and menu controls with simulated keyboard, pad and pointer input, stepping
    /// the engine between inputs and asserting on the components' visible state.
    /// </summary>
    public class UiFrameworkTests : FrameworkTest
    {
        /// <summary>
        /// Presses, steps once so the action sees the control held, releases, then runs frames more
        /// steps. Tap(control, 14) thus spans 15 steps in all, enough for a window fade to finish.
        /// </summary>
        static void Tap(string control, int frames = 1)
        {
            HostInput.Press(control);
            EngineHost.Step();
            HostInput.Release(control);
            EngineHost.Step(frames);
        }

        [Fact]
        public void MasterUiOpensAndClosesInventoryJournalAndMapWithTheirActions()
        {
            Controls();
            Session();
            // The cave state is set before BuildHud, so the HUD starts in the cave layout checked
            // below.
            BelowTheStoneMainLogic.SetCurrentGameStateClean(GameState.Type.cave);
            // This flag is static, so it is reset here in case an earlier test left organisation
            // mode on.
            MasterUI.IsInventoryOrganizationMode = false;
            Hud hud = BuildHud();
            // The journal's dim image is added after BuildHud, once the journal exists; its alpha
            // is checked when the journal opens.
            var dim = Child<UnityEngine.UI.Image>(hud.journal.transform, "Dim");
            Set(hud.journal, "dimmedBackground", dim);
            int shown = 0, hidden = 0;
            // The counters prove each action runs once per fade, not once per step.
            hud.inventory.AddOnShownAction(() => shown++);
            hud.inventory.AddOnHiddenAction(() => hidden++);
            // One step lets the new HUD components run their first frame.
            EngineHost.Step();

            // In the cave the map starts shown and the journal button is there; the demo timer counts down.
            Assert.False(hud.inventory.gameObject.activeSelf);
            Assert.True(hud.minimap.ShownFull);
            Assert.True(hud.journalButton.activeSelf);
            Assert.False(hud.mapButton.activeSelf);
            // The demo countdown starts at 30:00.
            Assert.Equal("30:00", hud.thankYou.demoCountdown.text);

            // Tab opens the bag: it fades in at 5/s in unscaled time, then calls its shown action once.
            Tap("<Keyboard>/tab");
            // Two steps into the fade, the bag counts as shown but not fully shown, with a small
            // alpha.
            Assert.True(hud.inventory.Shown && !hud.inventory.ShownFull);
            Assert.InRange(hud.inventory.GetComponent<CanvasGroup>().alpha, 0.05f, 0.3f);
            Assert.False(hud.bagButton.activeSelf);
            Assert.True(Game.InventoryToggled);
            // At 5 per second the fade takes 0.2 s, which these 12 steps must cover.
            EngineHost.Step(12);
            Assert.True(hud.inventory.ShownFull);
            Assert.Equal(1f, hud.inventory.GetComponent<CanvasGroup>().alpha);
            // The shown action fires once, only when the fade completes.
            Assert.Equal(1, shown);

            // Tab again fades it out; at the end the object is off and the hidden action runs.
            Tap("<Keyboard>/tab", 14);
            Assert.False(hud.inventory.gameObject.activeSelf);
            Assert.False(hud.inventory.Visible);
            Assert.Equal(1, hidden);
            Assert.True(hud.bagButton.activeSelf);
            Assert.False(Game.InventoryToggled);

            // M hides the map and brings its button back, M shows it again.
            Tap("<Keyboard>/m", 14);
            Assert.False(hud.minimap.Visible);
            Assert.True(hud.mapButton.activeSelf);
            Tap("<Keyboard>/m", 14);
            Assert.True(hud.minimap.ShownFull);
            Assert.False(hud.mapButton.activeSelf);

            // J opens the journal: the game pauses, the background dims, the HUD icons go.
            Tap("<Keyboard>/j", 14);
            Assert.True(hud.journal.ShownFull);
            Assert.True(Game.Paused);
            Assert.True(Game.JournalToggled);
            // The dim image sits at 0.6 alpha while the journal is open.
            Assert.Equal(0.6f, dim.color.a, 3);
            Assert.True(hud.background.activeSelf);
            Assert.False(hud.journalButton.activeSelf);
            Assert.False(hud.journalIcon.activeSelf);

            // Escape dismisses it and the game runs again.
            Tap("<Keyboard>/escape", 14);
            Assert.False(hud.journal.Visible);
            Assert.False(Game.Paused);
            Assert.False(hud.background.activeSelf);
            Assert.True(hud.journalButton.activeSelf);
            Assert.True(hud.journalIcon.activeSelf);
            // A prefix of "29:5" means between 29:50 and 29:59 remain, so no more than ten seconds
            // of countdown have passed.
            Assert.StartsWith("29:5", hud.thankYou.demoCountdown.text);
            // Counting down does not by itself show the Thank You window.
            Assert.False(hud.thankYou.Visible);
        }

        [Fact]
        public void GamepadNavigatesTheInventoryAlongItsMapAndShowsPadPrompts()
        {
            Controls();
            SessionData session = Session();
            State(GameState.Type.cave, session);
            MasterUI.IsInventoryOrganizationMode = false;
            // Tagged MainCamera for lookups. CameraController is disabled before activation, so
            // its Awake still runs but OnEnable, Start and Update do not.
            Make("Main Camera", null, go => { go.tag = "MainCamera"; go.GetComponent<CameraController>().enabled = false; }, typeof(Camera), typeof(CameraController));

            // The prompt panel prefab, and the pad's icon sheet.
            GameObject prompt = Make("Prompt", null, go =>
            {
                // Shaped like a prompt: an icon with a Control Image and an inactive Modifier
                // Image under Container, plus a Text label, all found by path later.
                Make("InputActionIcon", go.transform, icon =>
                {
                    var container = new GameObject("Container").transform;
                    container.parent = icon.transform;
                    Child<UnityEngine.UI.Image>(container, "Control Image");
                    Child<UnityEngine.UI.Image>(container, "Modifier Image").gameObject.SetActive(false);
                    var sheet = ScriptableObject.CreateInstance<ControlIcons>();
                    sheet.keyMap = new List<ControlIconMapping>();
                    // The icon sheet maps only the pad control buttonEast, to a sprite named "pad
                    // east"; keyMap is empty.
                    sheet.controlMap = new List<ControlIconMapping> { new ControlIconMapping { controlPath = "buttonEast", sprite = Spr("pad east") } };
                    var devices = ScriptableObject.CreateInstance<ControlDevices>();
                    // The device name "Gamepad" selects this sheet while a gamepad is in use.
                    devices.deviceMap = new List<DeviceMapping> { new DeviceMapping { deviceName = "Gamepad", controlIcons = sheet } };
                    icon.GetComponent<InputActionIcon>().controlDevices = devices;
                }, typeof(InputActionIcon));
                Label(go.transform, "Text");
            }, typeof(RectTransform));
            // Registered, then passed to BuildHud as the UI input manager's prompt prefab.
            EngineHost.RegisterAsset("Prompt", prompt);
            Hud hud = BuildHud(prompt);
            // The Back prompt's action is the UI map's Cancel, so its icon is the one for Cancel's
            // pad control.
            var back = new UIInputAction("Back", InputActionReference.Create(BelowTheStoneMainLogic.UIActions.Cancel), Spr("east", 24), null, true, false);
            // Replaces BuildHud's empty list so organisation mode has one prompt to show.
            Set(hud.master, "inventoryOrganizationUIInputActions", new List<UIInputAction> { back });
            EngineHost.Step();

            // A pad plugged in: the UI input manager takes the pad scheme and hides the cursor.
            HostInput.ConnectGamepad();
            Assert.True(hud.input.IsGamepad());
            Assert.False(Cursor.visible);

            // North opens the bag to organise it from the first hotbar slot; the prompt shows the pad's icon for Cancel.
            Tap("<Gamepad>/buttonNorth");
            Assert.True(MasterUI.IsInventoryOrganizationMode);
            Assert.True(hud.inventory.Shown);
            Assert.False(BelowTheStoneMainLogic.PlayerActions.enabled);
            // Selection starts on hotbar[0], the slot BuildHud made firstHotbarSlot.
            Assert.Same(hud.hotbar[0], hud.input.SelectedObject);
            Transform right = hud.input.transform.Find("Container/Right Side");
            Assert.True(right.gameObject.activeInHierarchy);
            // Exactly one prompt appears, for the single Back action.
            Assert.Equal(1, right.childCount);
            Assert.Equal("Back", right.GetChild(0).Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("pad east", right.GetChild(0).Find("InputActionIcon/Container/Control Image").GetComponent<UnityEngine.UI.Image>().sprite.name);

            // Navigate follows the map: up into the bag, left to the head slot, down to the shoulders, right back into the bag.
            var path = new List<object>();
            // Traced against the expected path: up from hotbar[0] reaches bag[0], left reaches
            // Head, down reaches Shoulders and right reaches bag[3]. Three downs give bag[6],
            // bag[9] and bag[12], two rights give bag[13] and bag[14], a down gives bag[17], and a
            // last down leaves the bag for hotbar[0].
            foreach (string dir in new[] { "up", "left", "down", "right", "down", "down", "down", "right", "right", "down", "down" })
            {
                Tap("<Gamepad>/dpad/" + dir);
                path.Add(hud.input.SelectedObject);
            }
            Assert.Equal(new object[] { hud.bag[0], hud.gear["Head"], hud.gear["Shoulders"], hud.bag[3], hud.bag[6], hud.bag[9], hud.bag[12], hud.bag[13], hud.bag[14], hud.bag[17], hud.hotbar[0] }, path);

            // The keyboard taken up: organisation ends, the selection and prompts go, the player moves again.
            Tap("<Keyboard>/a");
            // Pressing a keyboard key switches the scheme back to keyboard and mouse.
            Assert.True(hud.input.IsKeyboardAndMouse());
            Assert.False(MasterUI.IsInventoryOrganizationMode);
            Assert.Null(hud.input.SelectedObject);
            // The prompt container is switched off.
            Assert.False(hud.input.transform.Find("Container").gameObject.activeSelf);
            Assert.True(BelowTheStoneMainLogic.PlayerActions.enabled);
            Assert.True(Cursor.visible);

            // Confirm clicks the selected button of a menu's definition.
            int clicked = -1;
            var buttons = new List<MenuLabelButton>();
            for (int i = 0; i < 2; i++)
            {
                // A copy made for each pass, since the for variable is shared by all closures and
                // both would otherwise read 2.
                int n = i;
                buttons.Add(Make("Button " + i, null, go =>
                {
                    Set(go.GetComponent<MenuLabelButton>(), "label", Label(go.transform));
                    Set(go.GetComponent<MenuLabelButton>(), "background", go.AddComponent<UnityEngine.UI.Image>());
                    // Yellow marks selection and is checked on the label after navigating.
                    Set(go.GetComponent<MenuLabelButton>(), "colorSelected", Color.yellow);
                    var click = new UnityEngine.Events.UnityEvent();
                    click.AddListener(() => clicked = n);
                    // Each button's OnClick is replaced with one that records its index.
                    Set(go.GetComponent<MenuLabelButton>(), "OnClick", click);
                }, typeof(MenuLabelButton)).GetComponent<MenuLabelButton>());
            }
            // Down from the first button reaches the second, and up returns.
            var map = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>
            {
                [buttons[0]] = new List<UIInputNavigation> { new UIInputNavigation(UIInputNavigation.Direction.down, buttons[1]) },
                [buttons[1]] = new List<UIInputNavigation> { new UIInputNavigation(UIInputNavigation.Direction.up, buttons[0]) },
            };
            // A pad press returns the scheme to the gamepad after the keyboard took over.
            Tap("<Gamepad>/buttonWest");
            // buttons[0] starts selected.
            hud.input.UseUIInputDefinition(new UIInputDefinition(map, buttons[0], null));
            Tap("<Gamepad>/leftStick/down");
            Assert.Same(buttons[1], hud.input.SelectedObject);
            // The selected button's label takes colorSelected.
            Assert.Equal(Color.yellow, ((TMPro.TextMeshProUGUI)Get(buttons[1], "label")).color);
            Tap("<Gamepad>/buttonSouth");
            // Confirm clicked buttons[1], whose index is 1.
            Assert.Equal(1, clicked);
        }

        [Fact]
        public void TabsButtonsSelectorsAndSlidersDoTheirWork()
        {
            Controls();
            SessionData session = Session();
            State(GameState.Type.kingdom, session);

            // Tabs: a click selects, TabRight/TabLeft step with wrap; in a toggleable group a second click selects none.
            var log = new List<string>();
            var tabs = new List<TabButton>();
            // The group starts inactive, so the behaviour and the tabs under it stay asleep until
            // the collection and the default are set. Activation then selects tab0 and logs
            // "+tab0".
            GameObject group = new GameObject("Tabs");
            group.SetActive(false);
            var behaviour = group.AddComponent<TabButtonBehaviour>();
            for (int i = 0; i < 3; i++)
            {
                string n = "tab" + i;
                tabs.Add(Make(n, group.transform, go =>
                {
                    var on = new UnityEngine.Events.UnityEvent();
                    on.AddListener(() => log.Add("+" + n));
                    var off = new UnityEngine.Events.UnityEvent();
                    off.AddListener(() => log.Add("-" + n));
                    Set(go.GetComponent<TabButton>(), "onTabSelected", on);
                    Set(go.GetComponent<TabButton>(), "onTabDeselected", off);
                    Set(go.GetComponent<TabButton>(), "tabButtonBehaviour", behaviour);
                }, typeof(TabButton)).GetComponent<TabButton>());
            }
            Set(behaviour, "tabButtonsCollection", tabs);
            Set(behaviour, "defaultButton", tabs[0]);
            group.SetActive(true);
            // Clicking tab2 logs "-tab0", then "+tab2".
            HostInput.PointerClick(tabs[2].gameObject);
            HostInput.ConnectGamepad();
            // TabRight from the last tab wraps to tab0 ("-tab2", "+tab0"); TabLeft then wraps back
            // to tab2 ("-tab0", "+tab2").
            Tap("<Gamepad>/rightShoulder");
            Tap("<Gamepad>/leftShoulder");
            Assert.Equal(new[] { "+tab0", "-tab0", "+tab2", "-tab2", "+tab0", "-tab0", "+tab2" }, log);
            int none = 0;
            // With toggleable on, clicking the selected tab2 again leaves no tab selected and
            // fires onNoneSelected.
            behaviour.toggleable = true;
            behaviour.onNoneSelected.AddListener(() => none++);
            HostInput.PointerClick(tabs[2].gameObject);
            Assert.Equal(1, none);
            Assert.Null(Get(behaviour, "selectedTab") as TabButton);

            // SimpleButton: hover style, then a click selects it and runs its action once.
            int clicks = 0;
            // Three styles with different colours show which state the background is in.
            GameObject simple = Make("Simple", null, go =>
            {
                var b = go.GetComponent<SimpleButton>();
                b.buttonBackground = go.AddComponent<UnityEngine.UI.Image>();
                b.styleNormal.color = Color.white;
                b.styleHover.color = Color.cyan;
                b.styleSelected.color = Color.green;
                b.OnClick.AddListener(() => clicks++);
            }, typeof(SimpleButton));
            EngineHost.Step();
            // Hovering gives the cyan style.
            HostInput.PointerEnter(simple);
            Assert.Equal(Color.cyan, simple.GetComponent<UnityEngine.UI.Image>().color);
            HostInput.PointerClick(simple);
            // A second click on the button that is already selected does not run the action again,
            // and the green selected style stays.
            HostInput.PointerClick(simple);
            Assert.Equal(1, clicks);
            Assert.Equal(Color.green, simple.GetComponent<UnityEngine.UI.Image>().color);

            // ValueSelector: while selected, Navigate steps the value, wrapping past its maximum.
            int changes = 0;
            GameObject selector = Make("Selector", null, go =>
            {
                // The Value Field image is found by name and takes selectedColor while the
                // selector is selected.
                Child<UnityEngine.UI.Image>(go.transform, "Value Field");
                Set(go.GetComponent<ValueSelector>(), "labelValue", Label(go.transform));
                Set(go.GetComponent<ValueSelector>(), "maxValue", 2);
                var changed = new UnityEngine.Events.UnityEvent();
                changed.AddListener(() => changes++);
                Set(go.GetComponent<ValueSelector>(), "OnValueChanged", changed);
                go.GetComponent<ValueSelector>().selectedColor = Color.red;
            }, typeof(ValueSelector));
            EngineHost.Step();
            var values = selector.GetComponent<ValueSelector>();
            values.Select();
            Assert.Equal(Color.red, selector.transform.Find("Value Field").GetComponent<UnityEngine.UI.Image>().color);
            // From a starting value of 0: d gives 1, d gives 2, d wraps to 0 and a wraps back to
            // 2, four changes in all.
            foreach (string key in new[] { "d", "d", "d", "a" })
                Tap("<Keyboard>/" + key);
            Assert.Equal(2, values.Value);
            // The label shows one more than Value, so 2 reads "3".
            Assert.Equal("3", ((TMPro.TextMeshProUGUI)Get(values, "labelValue")).text);
            Assert.Equal(4, changes);

            // MenuSlider: the label follows the value; letting go reports the final value.
            float final = -1f;
            // The slider label is set before MenuSlider wakes.
            GameObject sliderGo = Make("Slider", null, go => Set(go.GetComponent<MenuSlider>(), "sliderLabel", Label(go.transform)), typeof(BelowTheStone_Slider), typeof(MenuSlider));
            var menuSlider = sliderGo.GetComponent<MenuSlider>();
            menuSlider.labelString = "Music";
            menuSlider.OnFinalSliderValueChange += v => final = v;
            menuSlider.Slider.value = 0.5f;
            // After a step, the label reads labelString, a colon and the value to two decimals.
            EngineHost.Step();
            Assert.Equal("Music: 0.50", ((TMPro.TextMeshProUGUI)Get(menuSlider, "sliderLabel")).text);
            int released = 0, hovered = 0;
            sliderGo.GetComponent<BelowTheStone_Slider>().OnRelease += () => released++;
            sliderGo.GetComponent<BelowTheStone_Slider>().OnHover += () => hovered++;
            HostInput.PointerEnter(sliderGo);
            // Pointer up counts as letting go: one release, with the current 0.5 reported as the
            // final value.
            HostInput.PointerUp(sliderGo);
            Assert.Equal(0.5f, final);
            Assert.Equal(1, released);
            Assert.Equal(1, hovered);

            // BelowTheStone_Button: a click through the navigation interface runs its onClick.
            int pressed = 0;
            // Built directly without Make, since nothing needs wiring.
            var button = new GameObject("Button", typeof(BelowTheStone_Button)).GetComponent<BelowTheStone_Button>();
            button.onClick.AddListener(() => pressed++);
            ((IUIInputClickable)button).Click();
            Assert.Equal(1, pressed);
            Assert.True(button.IsInteractible);
        }

        [Fact]
        public void DialogHandOffTooltipsInteractionLabelAndCursor()
        {
            Controls();
            SessionData session = Session();
            State(GameState.Type.kingdom, session);
            Hud hud = BuildHud();
            Make("Main Camera", null, go => { go.tag = "MainCamera"; go.GetComponent<CameraController>().enabled = false; }, typeof(Camera), typeof(CameraController));
            Make("Cursor", null, go =>
            {
                var defs = new CursorDefines.CursorDefine[3];
                CursorDefines.CursorType[] types = { CursorDefines.CursorType.normal, CursorDefines.CursorType.grab, CursorDefines.CursorType.send_to_bag };
                for (int i = 0; i < 3; i++)
                    defs[i] = new CursorDefines.CursorDefine { type = types[i] };
                Set(go.GetComponent<CursorDefines>(), "cursors", defs);
            }, typeof(CursorDefines), typeof(CursorScript));
            EngineHost.Step();
            // The health bar is shown first so the dialog's hiding and restoring can be seen.
            hud.healthBar.SetShown();
            // The bag is opened fully so the dialog has to hide it and bring it back.
            Tap("<Keyboard>/tab", 14);

            // Tooltips: an item's name with its grey description; hidden again on request.
            var item = ScriptableObject.CreateInstance<ItemType>();
            Set(item, "displayName", "Iron Ore");
            Set(item, "description", "Heavy.");
            MasterUI.ShowTooltip(item);
            GameObject tip = (GameObject)Get(hud.tooltip, "tooltipObject");
            Assert.True(tip.activeSelf);
            Assert.Equal("Iron Ore", ((TMPro.TextMeshProUGUI)Get(hud.tooltip, "labelItemName")).text);
            // The description is wrapped in a grey colour tag; the name is shown as it is.
            Assert.Equal("<color=grey>Heavy.</color>", ((TMPro.TextMeshProUGUI)Get(hud.tooltip, "labelItemDescription")).text);
            MasterUI.HideTooltip();
            Assert.False(tip.activeSelf);

            // A dialog hides the HUD and the bag and stops the player; closing it brings them back and calls the caller's action.
            var dialog = ScriptableObject.CreateInstance<DialogData>();
            dialog.entries = new[] { new DialogData.DialogEntry { speakerName = "Kroz", text = "Hello." } };
            Set(dialog, "defaultSpeakerName", "Kroz");
            bool closed = false;
            // The callback given here runs when the dialog closes.
            MasterUI.ShowDialog(dialog, new GameObject("Kroz").transform, () => closed = true);
            Assert.True(MasterUI.DialogShown);
            Assert.False(BelowTheStoneMainLogic.PlayerActions.enabled);
            Assert.False(hud.master.GetComponentInChildren<PlayerHotbarUI>().Shown);
            Assert.False(hud.healthBar.Shown);
            Assert.False(hud.inventory.Shown);
            Assert.Equal("Kroz", ((TMPro.TextMeshProUGUI)Get(hud.dialog, "labelSpeaker")).text);
            // Hide(true) closes the dialog.
            hud.dialog.Hide(true);
            Assert.True(closed);
            // The hotbar, health bar and bag that were shown before come back.
            Assert.True(hud.master.GetComponentInChildren<PlayerHotbarUI>().Shown);
            Assert.True(hud.healthBar.Shown);
            Assert.True(hud.inventory.Shown);

            // The interaction label: the key on keyboard, the pad's sprite on a gamepad, at the owner plus offset.
            var sheet = ScriptableObject.CreateInstance<ControlIcons>();
            sheet.keyMap = new List<ControlIconMapping>();
            // Maps buttonSouth to a sprite named "pad_a". keyMap is empty, yet the keyboard text
            // still shows the key.
            sheet.controlMap = new List<ControlIconMapping> { new ControlIconMapping { controlPath = "buttonSouth", sprite = Spr("pad_a") } };
            var devices = ScriptableObject.CreateInstance<ControlDevices>();
            devices.deviceMap = new List<DeviceMapping> { new DeviceMapping { deviceName = "Gamepad", controlIcons = sheet } };
            GameObject labelGo = Make("Interaction Label", null, go =>
            {
                // A world-space TextMeshPro, not the UI variant.
                Set(go.GetComponent<InteractionLabel>(), "label", Child<TMPro.TextMeshPro>(go.transform, "Text"));
                Set(go.GetComponent<InteractionLabel>(), "controlDevices", devices);
                // The label shows the binding of the Player map's Interact action.
                Set(go.GetComponent<InteractionLabel>(), "interactionInputActionReference", InputActionReference.Create(BelowTheStoneMainLogic.PlayerActions.Interact));
            }, typeof(InteractionLabel));
            var label = labelGo.GetComponent<InteractionLabel>();
            var chest = new GameObject("Chest").transform;
            chest.position = new Vector3(2f, 3f, 0f);
            // The chest at (2, 3) plus the offset (0, 1) puts the label at (2, 4, 0).
            label.ShowInteractLabel(chest, new Vector2(0f, 1f), "Open");
            var text = (TMPro.TextMeshPro)Get(label, "label");
            // On keyboard the key is shown in brackets inside a colour tag.
            Assert.Equal("Open <color=#E9B971>(E)</color>", text.text);
            Assert.Equal(new Vector3(2f, 4f, 0f), labelGo.transform.position);
            // The label tracks which transform it is shown for.
            Assert.True(label.IsActiveTransform(chest));
            HostInput.ConnectGamepad();
            label.ShowInteractLabel(chest, Vector2.zero, "Open");
            // With a pad connected, the text uses a sprite tag naming the pad sprite.
            Assert.Equal("Open <sprite name=\"pad_a\">", text.text);
            label.Hide();
            Assert.False(label.Shown);

            // The cursor: normal, then the quick-swap icon while Shift is held over a hotbar slot.
            Tap("<Keyboard>/a");
            // Pressing a key returns to keyboard and mouse, with the normal cursor.
            Assert.Equal(CursorDefines.CursorType.normal, CursorDefines.Current);
            // Over a hotbar slot with Shift held, the cursor becomes send_to_bag after one step;
            // releasing Shift brings back the normal cursor.
            HostInput.PointerEnter(hud.hotbar[2].gameObject);
            HostInput.Press("<Keyboard>/leftShift");
            EngineHost.Step();
            Assert.Equal(CursorDefines.CursorType.send_to_bag, CursorDefines.Current);
            HostInput.Release("<Keyboard>/leftShift");
            EngineHost.Step();
            Assert.Equal(CursorDefines.CursorType.normal, CursorDefines.Current);
        }
    }
}
