/*
 * Drives controller-style UI. A UIInputDefinition supplies a navigation map, a first selection and
 * a list of button prompts. This singleton builds prompt panels on two sides, moves the selection
 * between IUIInputNavigable objects on Navigate input, and clicks the selection on Confirm. All
 * selection changes go through Select, which deselects the old object, may warp the mouse cursor
 * onto the new one, and reloads the navigation options from the map. The controlScheme string,
 * updated by InputUser change events, decides whether the cursor is shown and the prompts are
 * hidden.
 */
using System;
using System.Collections.Generic;
using BelowTheStone.InventorySystem;
using BelowTheStone.UI;
using static BelowTheStoneMainLogic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using UnityEngine.UI;

namespace BelowTheStone.UI {
    /// <summary>
    /// Represents one edge of the navigation graph: pressing NavigationDirection from the owning
    /// object selects NavigationResult.
    /// </summary>
    [Serializable]
    public class UIInputNavigation {
        public enum Direction {
            up,
            down,
            left,
            right
        }

        [SerializeField]
        private Direction navigationDirection;

        [SerializeField]
        private IUIInputNavigable navigationResult;

        public Direction NavigationDirection => navigationDirection;
        public IUIInputNavigable NavigationResult => navigationResult;

        public UIInputNavigation(Direction navigationDirection, IUIInputNavigable navigationResult) {
            this.navigationDirection = navigationDirection;
            this.navigationResult = navigationResult;
        }
    }

    /// <summary>
    /// Describes one button prompt: its label, bound input action, prompt sprite, optional modifier
    /// sprite and side. Only entries with ShowAction set become panels.
    /// </summary>
    [Serializable]
    public class UIInputAction {
        [SerializeField]
        private string label;
        [SerializeField]
        private InputActionReference inputActionReference;
        [SerializeField]
        private Sprite promptSprite;
        [SerializeField]
        private Sprite modifierSprite;
        [SerializeField]
        private Action inputActionResult;
        [SerializeField]
        private bool showAction;
        [SerializeField]
        private bool leftSide;

        public string Label { get => label;
            set => label = value;
        }

        public InputActionReference InputActionReference => inputActionReference;

        public Sprite PromptSprite => promptSprite;

        public Sprite ModifierSprite => modifierSprite;

        public Action InputActionResult => inputActionResult;

        public bool ShowAction => showAction;

        public bool LeftSide => leftSide;

        public UIInputAction(string label, InputActionReference inputActionReference, Sprite promptSprite, Action inputActionResult, bool showAction, bool leftSide) {
            this.label = label;
            this.inputActionReference = inputActionReference;
            this.promptSprite = promptSprite;
            this.inputActionResult = inputActionResult;
            this.showAction = showAction;
            this.leftSide = leftSide;
        }
    }

public interface IUIInputNavigable {
    void Select();

    void Deselect();

    /// <summary>
    /// The default returns (0, 0), so an implementer that does not override it has the cursor
    /// warped to the screen origin when WarpCursorOnNavigation is set.
    /// </summary>
    Vector2 GetCursorPosition() {
        return Vector2.zero;
    }
}

public class UIInputManager : Singleton<UIInputManager> {
    static readonly Vector2 OFFSCREEN = new Vector2(-10f, -10f);

    Transform         container;
    Transform         leftSide;
    Transform         rightSide;
    /// <summary>
    /// Starts as keyboard, so IsKeyboardAndMouse holds until InputUser reports a scheme change.
    /// </summary>
    string            controlScheme = "keyboard";
    UIInputDefinition uiInputDefinition;
    IUIInputNavigable selectedObject;

    List<UIInputNavigation> navigationOptions;

    public GameObject actionPanelPrefab;

    Vector2 storedMousePosition;

    public UIInputDefinition UIInputDefinition => uiInputDefinition;
    public IUIInputNavigable SelectedObject => selectedObject;

    /// <summary>
    /// Expects the children Container, Container/Left Side and Container/Right Side. Transform.Find
    /// returns null for a missing child, and later use of that child then throws.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        container = transform.Find("Container");
        leftSide  = container.Find("Left Side");
        rightSide = container.Find("Right Side");
    }

    /// <summary>
    /// Subscribe and unsubscribe are paired, so a disabled manager gets no scheme change callbacks.
    /// </summary>
    private void OnEnable() {
        InputUser.onChange += OnInputUserChange;
    }

    private void OnDisable() {
        InputUser.onChange -= OnInputUserChange;
    }

    void Update() {
        // Nothing happens until UseUIInputDefinition has supplied a definition.
        if (uiInputDefinition == null) return;

        // In keyboard mode the prompts are hidden and the selection is dropped on every frame, so
        // controller selection never persists under the mouse.
        if (IsKeyboardAndMouse()) {
            container.gameObject.SetActive(false);
            Select(null);
            ShowCursor();
            return;
        }

        if (selectedObject != null) {
            if (UIActions.Confirm.WasPerformedThisFrame()) {
                // Confirm acts only when the selection also implements IUIInputClickable.
                var clickable = selectedObject as IUIInputClickable;
                if (clickable != null) clickable.Click();
            }
        }

        // If any shop amount action fired this frame, navigation is skipped, so one frame never
        // both changes an amount and moves the selection.
        var dialoguePerformed = UIActions.ShopUIAmountUp.WasPerformedThisFrame()  ||
                                UIActions.ShopUIAmountDown.WasPerformedThisFrame() ||
                                UIActions.ShopUIAmountMax.WasPerformedThisFrame() ||
                                UIActions.ShopUIAmountMin.WasPerformedThisFrame();

        if (navigationOptions != null &&
            UIActions.Navigate.WasPerformedThisFrame() && !dialoguePerformed) {
            IUIInputNavigable uiInputNavigableUp    = null;
            IUIInputNavigable uiInputNavigableDown  = null;
            IUIInputNavigable uiInputNavigableRight = null;
            IUIInputNavigable uiInputNavigableLeft  = null;
            // If several entries share a direction, the last one in the list wins.
            foreach (var uiInputNavigation in navigationOptions) {
                if (uiInputNavigation.NavigationDirection == UIInputNavigation.Direction.up) {
                    uiInputNavigableUp = uiInputNavigation.NavigationResult;
                }
                else if (uiInputNavigation.NavigationDirection == UIInputNavigation.Direction.down) {
                    uiInputNavigableDown = uiInputNavigation.NavigationResult;
                }
                else if (uiInputNavigation.NavigationDirection == UIInputNavigation.Direction.right) {
                    uiInputNavigableRight = uiInputNavigation.NavigationResult;
                }
                else if (uiInputNavigation.NavigationDirection == UIInputNavigation.Direction.left) {
                    uiInputNavigableLeft = uiInputNavigation.NavigationResult;
                }
            }

            var navigationValue = UIActions.Navigate.ReadValue<Vector2>().normalized;
            // Horizontal input is checked before vertical. A diagonal input of (0.7, 0.7) goes
            // right if a right neighbour exists, and otherwise up.
            if (navigationValue.x > 0f && uiInputNavigableRight != null) {
                Select(uiInputNavigableRight);
            }
            else if (navigationValue.x < 0f && uiInputNavigableLeft != null) {
                Select(uiInputNavigableLeft);
            }
            else if (navigationValue.y > 0f && uiInputNavigableUp != null) {
                Select(uiInputNavigableUp);
            }
            else if (navigationValue.y < 0f && uiInputNavigableDown != null) {
                Select(uiInputNavigableDown);
            }
        }
    }

    public void UseUIInputDefinition(UIInputDefinition newDefinition) {
        uiInputDefinition  = newDefinition;
        // The options are cleared first, so edges from the previous definition cannot be followed
        // before a new selection sets them.
        navigationOptions = null;
        if (uiInputDefinition.NavigationMap != null) {
            if (uiInputDefinition.FirstSelectedObject != null) Select(uiInputDefinition.FirstSelectedObject);
            if (selectedObject != null) {
                if (!uiInputDefinition.NavigationMap.TryGetValue(selectedObject, out navigationOptions))
                {
                    Debug.LogError("Couldn't get navigation options for selected object.");
                }
            }
        }

        if (uiInputDefinition.UIInputActions != null) {
            // Destroy takes effect only at the end of the frame. DetachChildren empties childCount
            // at once, so the checks below count only the new prompts.
            foreach (Transform child in leftSide) {
                Destroy(child.gameObject);
            }

            leftSide.DetachChildren();
            foreach (Transform child in rightSide) {
                Destroy(child.gameObject);
            }

            rightSide.DetachChildren();


            // The container is switched on only when at least one prompt is shown. When none is
            // shown, it keeps whatever active state it had.
            var isVisible = false;
            foreach (var buttonPrompt in uiInputDefinition.UIInputActions) {
                if (buttonPrompt.ShowAction) {
                    isVisible = true;
                    var parent = buttonPrompt.LeftSide ? leftSide : rightSide;
                    var prompt = Instantiate(actionPanelPrefab, parent);
                    prompt.transform.Find("InputActionIcon/Container/Control Image")
                          .GetComponent<Image>().sprite = buttonPrompt.PromptSprite;
                    if (buttonPrompt.ModifierSprite != null) {
                        var modifierImage = prompt.transform.Find("InputActionIcon/Container/Modifier Image")
                                                  .GetComponent<Image>();
                        modifierImage.sprite = buttonPrompt.ModifierSprite;
                        modifierImage.gameObject.SetActive(true);
                    }

                    prompt.transform.Find("InputActionIcon")
                          .GetComponent<InputActionIcon>().actionReference = buttonPrompt.InputActionReference;
                    prompt.transform.Find("Text").GetComponent<TMP_Text>().text = buttonPrompt.Label;
                    // The width is fixed at 160 and the height comes from PromptSprite, so every
                    // shown action needs a prompt sprite or this line throws.
                    prompt.GetComponent<RectTransform>().sizeDelta =
                        new Vector2(160f, buttonPrompt.PromptSprite.rect.height);
                }
            }

            if (isVisible) {
                container.gameObject.SetActive(true);
                // A side with no prompts is hidden, so an empty panel does not take up space.
                leftSide.gameObject.SetActive(leftSide.childCount                   > 0);
                rightSide.gameObject.SetActive(rightSide.childCount                 > 0);
            }
        }
        else {
            container.gameObject.SetActive(false);
        }
        
        // Keyboard and mouse always hide the prompts, even after they were just built.
        if (IsKeyboardAndMouse()) {
            container.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The order is: deselect the old object, select the new one, adjust the cursor and camera,
    /// then reload navigation options. Select(null) only deselects. A non-null selection needs a
    /// current definition, because its flags and map are read.
    /// </summary>
    public void Select(IUIInputNavigable newSelectedObject) {
        if (selectedObject != null) {
            selectedObject.Deselect();
        }

        selectedObject = newSelectedObject;
        if (selectedObject != null) {
            selectedObject.Select();
        }

        // The null check comes first and short-circuits, so Select(null) works even when no
        // definition is set.
        if (selectedObject != null && uiInputDefinition.WarpCursorOnNavigation) {
            ShowCursor();
            Mouse.current.WarpCursorPosition(selectedObject.GetCursorPosition());
            Camera.main.GetComponent<CameraController>().FollowMouse(false, true);
        } else if (IsGamepad()) {
            HideCursor();
            Camera.main.GetComponent<CameraController>().FollowMouse(true, true);
        }


        if (selectedObject != null) {
            // A selection with no entry in the map logs an error, and navigation from it is then
            // not driven by the map.
            if (!uiInputDefinition.NavigationMap.TryGetValue(selectedObject, out navigationOptions))
            {
                Debug.LogError("Couldn't get navigation options for selected object.");
            }
        }
    }


    /// <summary>
    /// Ends the current UI. An item held on the cursor goes back into the last selected inventory
    /// slot. If it does not fit, the item is spawned at the player and thrown along the aim
    /// direction at speed 4.5. Then the prompts are hidden, the selection and definition are
    /// dropped, and the cursor state follows the control scheme.
    /// </summary>
    public void Clear() {
        if (!PlayerInventory.ClientCursorSlot.IsEmpty) {
            var itemStack = PlayerInventory.ClientCursorSlot.ItemStack;
            if (!PlayerObject.Client.PlayerInventory.MainInventory
                             .AddItemToSlot(itemStack, MasterUI.LastSelectedSlot.UISlot.currentSlot)) {
                var itemType = itemStack.ItemType;
                var item = GameUtil.SpawnItem(PlayerObject.Client.transform.position, itemType, itemStack.StackSize);
                item.GetComponent<Rigidbody2D>().velocity = PlayerObject.Client.AimDirection * 4.5f;
            }

            PlayerInventory.ClientCursorSlot.SetToEmpty();
        }

        container.gameObject.SetActive(false);
        Select(null);
        uiInputDefinition = null;
        if (IsGamepad()) {
            HideCursor();
        }
        else {
            ShowCursor();
        }
    }

    /// <summary>
    /// Only ControlSchemeChanged is handled, and every other change is ignored.
    /// </summary>
    void OnInputUserChange(InputUser inputUser, InputUserChange inputUserChange, InputDevice inputDevice) {
        if (inputUserChange == InputUserChange.ControlSchemeChanged)
        {
            controlScheme = inputUser.controlScheme.ToString();

            Debug.Log($"Control Scheme Changed To: {controlScheme}.");

            if (IsKeyboardAndMouse()) {
                ShowCursor();
                // Switching to keyboard while in inventory organization mode leaves that mode,
                // clears the UI and re-enables player actions.
                if (MasterUI.IsInventoryOrganizationMode) {
                    MasterUI.IsInventoryOrganizationMode = false;
                    Clear();
                    BelowTheStoneMainLogic.PlayerActions.Enable();
                }
            }

            if (IsGamepad()) {
                // Re-applying the current definition rebuilds the prompts and reselects its first
                // object for the gamepad.
                if (uiInputDefinition != null) UseUIInputDefinition(uiInputDefinition);
                if (uiInputDefinition == null || !uiInputDefinition.WarpCursorOnNavigation) {
                    HideCursor();
                }
            }
        }
    }

    /// <summary>
    /// Matches any scheme name that contains "keyboard", ignoring case. A null scheme counts as
    /// neither keyboard nor gamepad.
    /// </summary>
    public bool IsKeyboardAndMouse() {
        if (controlScheme == null) return false;
        return controlScheme.ToLower().Contains("keyboard");
    }

    public bool IsGamepad() {
        if (controlScheme == null) return false;
        return controlScheme.ToLower().Contains("gamepad");
    }

    void ShowCursor() {
        Cursor.visible   = true;
        Cursor.lockState = CursorLockMode.None;
    }

    /// <summary>
    /// A locked cursor is also hidden and pinned, so it cannot drift onto UI while the gamepad
    /// drives selection.
    /// </summary>
    void HideCursor() {
        Cursor.visible   = false;
        Cursor.lockState = CursorLockMode.Locked;
    }
}
}
