// The game's input actions (maps Player, UI, Melee, BasicItem, Guns), in the shape the Input System generates from its actions asset.
using System;
using UnityEngine.InputSystem;

public partial class @BTSControlls : IDisposable
{
    /// <summary>
    /// The one InputActionAsset that owns every map and action of this instance. It is set once in
    /// the constructor and never replaced, so every cached map and action field below points into
    /// it. Enable, Disable and Dispose all act on it as a whole.
    /// </summary>
    public InputActionAsset asset { get; }
    /// <summary>
    /// Builds the whole action set in one pass. It parses the embedded JSON into a new asset, then
    /// resolves each map and each action by name into readonly fields. Every instance parses its
    /// own copy, so two instances have separate enabled state and separate bindings, and enabling
    /// one leaves the other untouched.
    /// </summary>
    public @BTSControlls()
    {
        // Inside each map, actions are declared first and bindings follow. A binding marked
        // isComposite starts a composite, and the entries marked isPartOfComposite right after it
        // fill its parts. For example, the WASD entry under Move takes the next four entries as
        // up, down, left and right, so part entries must stay directly after their composite
        // entry. Each binding's groups value matches a bindingGroup in controlSchemes at the end,
        // and that is how it belongs to Keyboard&Mouse or Gamepad. Composite header entries carry
        // no group of their own.
        asset = InputActionAsset.FromJson(@"{
    ""name"": ""BTSControlls"",
    ""maps"": [
        {
            ""name"": ""Player"",
            ""actions"": [
                { ""name"": ""Move"", ""type"": ""Value"", ""expectedControlType"": ""Vector2"" },
                { ""name"": ""Aim"", ""type"": ""Value"", ""expectedControlType"": ""Vector2"" },
                { ""name"": ""AimMouse"", ""type"": ""PassThrough"", ""expectedControlType"": ""Vector2"" },
                { ""name"": ""Interact"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""HotbarLeft"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""HotbarRight"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""OpenInventory"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""OpenInventoryOrganization"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""OpenMap"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""OpenJournal"", ""type"": ""Button"", ""expectedControlType"": ""Button"" }
            ],
            ""bindings"": [
                { ""name"": ""WASD"", ""path"": ""2DVector"", ""action"": ""Move"", ""isComposite"": true },
                { ""name"": ""up"", ""path"": ""<Keyboard>/w"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Move"", ""isPartOfComposite"": true },
                { ""name"": ""down"", ""path"": ""<Keyboard>/s"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Move"", ""isPartOfComposite"": true },
                { ""name"": ""left"", ""path"": ""<Keyboard>/a"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Move"", ""isPartOfComposite"": true },
                { ""name"": ""right"", ""path"": ""<Keyboard>/d"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Move"", ""isPartOfComposite"": true },
                { ""name"": ""Arrows"", ""path"": ""2DVector"", ""action"": ""Move"", ""isComposite"": true },
                { ""name"": ""up"", ""path"": ""<Keyboard>/upArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Move"", ""isPartOfComposite"": true },
                { ""name"": ""down"", ""path"": ""<Keyboard>/downArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Move"", ""isPartOfComposite"": true },
                { ""name"": ""left"", ""path"": ""<Keyboard>/leftArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Move"", ""isPartOfComposite"": true },
                { ""name"": ""right"", ""path"": ""<Keyboard>/rightArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Move"", ""isPartOfComposite"": true },
                { ""path"": ""<Gamepad>/leftStick"", ""groups"": ""Gamepad"", ""action"": ""Move"" },
                { ""path"": ""<Gamepad>/rightStick"", ""groups"": ""Gamepad"", ""action"": ""Aim"" },
                { ""path"": ""<Mouse>/position"", ""groups"": ""Keyboard&Mouse"", ""action"": ""AimMouse"" },
                { ""path"": ""<Keyboard>/e"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Interact"" },
                { ""path"": ""<Gamepad>/buttonSouth"", ""groups"": ""Gamepad"", ""action"": ""Interact"" },
                { ""path"": ""<Gamepad>/leftShoulder"", ""groups"": ""Gamepad"", ""action"": ""HotbarLeft"" },
                { ""path"": ""<Gamepad>/rightShoulder"", ""groups"": ""Gamepad"", ""action"": ""HotbarRight"" },
                { ""path"": ""<Keyboard>/tab"", ""groups"": ""Keyboard&Mouse"", ""action"": ""OpenInventory"" },
                { ""path"": ""<Keyboard>/i"", ""groups"": ""Keyboard&Mouse"", ""action"": ""OpenInventory"" },
                { ""path"": ""<Gamepad>/select"", ""groups"": ""Gamepad"", ""action"": ""OpenInventory"" },
                { ""path"": ""<Gamepad>/buttonNorth"", ""groups"": ""Gamepad"", ""action"": ""OpenInventoryOrganization"" },
                { ""path"": ""<Keyboard>/m"", ""groups"": ""Keyboard&Mouse"", ""action"": ""OpenMap"" },
                { ""path"": ""<Gamepad>/dpad/up"", ""groups"": ""Gamepad"", ""action"": ""OpenMap"" },
                { ""path"": ""<Keyboard>/j"", ""groups"": ""Keyboard&Mouse"", ""action"": ""OpenJournal"" },
                { ""path"": ""<Gamepad>/dpad/down"", ""groups"": ""Gamepad"", ""action"": ""OpenJournal"" }
            ]
        },
        {
            ""name"": ""UI"",
            ""actions"": [
                { ""name"": ""Navigate"", ""type"": ""Value"", ""expectedControlType"": ""Vector2"", ""interactions"": ""Press"" },
                { ""name"": ""Confirm"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""Cancel"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""Dismiss"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""Pause"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""DialogContinue"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""ApplyChanges"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""CharacterCustomizationRandomize"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""CharacterCustomizationConfirm"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""MouseDelta"", ""type"": ""PassThrough"", ""expectedControlType"": ""Vector2"" },
                { ""name"": ""PageLeft"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""PageRight"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""TabLeft"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""TabRight"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""ShopUIAmountUp"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""ShopUIAmountDown"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""ShopUIAmountMax"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""ShopUIAmountMin"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""BlacksmithUIToggleCraftable"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""CallEscapePod"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""InventorySwapModifier"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""InventorySelectAll"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""InventoryQuickSwap"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""InventorySelectPartial"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""InventoryDropItem"", ""type"": ""Button"", ""expectedControlType"": ""Button"" }
            ],
            ""bindings"": [
                { ""name"": ""WASD"", ""path"": ""2DVector"", ""action"": ""Navigate"", ""isComposite"": true },
                { ""name"": ""up"", ""path"": ""<Keyboard>/w"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Navigate"", ""isPartOfComposite"": true },
                { ""name"": ""down"", ""path"": ""<Keyboard>/s"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Navigate"", ""isPartOfComposite"": true },
                { ""name"": ""left"", ""path"": ""<Keyboard>/a"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Navigate"", ""isPartOfComposite"": true },
                { ""name"": ""right"", ""path"": ""<Keyboard>/d"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Navigate"", ""isPartOfComposite"": true },
                { ""name"": ""Arrows"", ""path"": ""2DVector"", ""action"": ""Navigate"", ""isComposite"": true },
                { ""name"": ""up"", ""path"": ""<Keyboard>/upArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Navigate"", ""isPartOfComposite"": true },
                { ""name"": ""down"", ""path"": ""<Keyboard>/downArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Navigate"", ""isPartOfComposite"": true },
                { ""name"": ""left"", ""path"": ""<Keyboard>/leftArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Navigate"", ""isPartOfComposite"": true },
                { ""name"": ""right"", ""path"": ""<Keyboard>/rightArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Navigate"", ""isPartOfComposite"": true },
                { ""path"": ""<Gamepad>/leftStick"", ""groups"": ""Gamepad"", ""action"": ""Navigate"" },
                { ""path"": ""<Gamepad>/dpad"", ""groups"": ""Gamepad"", ""action"": ""Navigate"" },
                { ""path"": ""<Keyboard>/enter"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Confirm"" },
                { ""path"": ""<Keyboard>/space"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Confirm"" },
                { ""path"": ""<Gamepad>/buttonSouth"", ""groups"": ""Gamepad"", ""action"": ""Confirm"" },
                { ""path"": ""<Keyboard>/escape"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Cancel"" },
                { ""path"": ""<Gamepad>/buttonEast"", ""groups"": ""Gamepad"", ""action"": ""Cancel"" },
                { ""path"": ""<Keyboard>/escape"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Dismiss"" },
                { ""path"": ""<Gamepad>/buttonEast"", ""groups"": ""Gamepad"", ""action"": ""Dismiss"" },
                { ""path"": ""<Keyboard>/escape"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Pause"" },
                { ""path"": ""<Gamepad>/start"", ""groups"": ""Gamepad"", ""action"": ""Pause"" },
                { ""path"": ""<Keyboard>/space"", ""groups"": ""Keyboard&Mouse"", ""action"": ""DialogContinue"" },
                { ""path"": ""<Keyboard>/enter"", ""groups"": ""Keyboard&Mouse"", ""action"": ""DialogContinue"" },
                { ""path"": ""<Mouse>/leftButton"", ""groups"": ""Keyboard&Mouse"", ""action"": ""DialogContinue"" },
                { ""path"": ""<Gamepad>/buttonSouth"", ""groups"": ""Gamepad"", ""action"": ""DialogContinue"" },
                { ""path"": ""<Gamepad>/buttonNorth"", ""groups"": ""Gamepad"", ""action"": ""ApplyChanges"" },
                { ""path"": ""<Gamepad>/buttonNorth"", ""groups"": ""Gamepad"", ""action"": ""CharacterCustomizationRandomize"" },
                { ""path"": ""<Gamepad>/start"", ""groups"": ""Gamepad"", ""action"": ""CharacterCustomizationConfirm"" },
                { ""path"": ""<Mouse>/delta"", ""groups"": ""Keyboard&Mouse"", ""action"": ""MouseDelta"" },
                { ""path"": ""<Keyboard>/leftArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""PageLeft"" },
                { ""path"": ""<Gamepad>/leftTrigger"", ""groups"": ""Gamepad"", ""action"": ""PageLeft"" },
                { ""path"": ""<Keyboard>/rightArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""PageRight"" },
                { ""path"": ""<Gamepad>/rightTrigger"", ""groups"": ""Gamepad"", ""action"": ""PageRight"" },
                { ""path"": ""<Gamepad>/leftShoulder"", ""groups"": ""Gamepad"", ""action"": ""TabLeft"" },
                { ""path"": ""<Gamepad>/rightShoulder"", ""groups"": ""Gamepad"", ""action"": ""TabRight"" },
                { ""path"": ""<Keyboard>/upArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""ShopUIAmountUp"" },
                { ""name"": """", ""path"": ""OneModifier"", ""action"": ""ShopUIAmountUp"", ""isComposite"": true },
                { ""name"": ""modifier"", ""path"": ""<Gamepad>/leftTrigger"", ""groups"": ""Gamepad"", ""action"": ""ShopUIAmountUp"", ""isPartOfComposite"": true },
                { ""name"": ""binding"", ""path"": ""<Gamepad>/dpad/up"", ""groups"": ""Gamepad"", ""action"": ""ShopUIAmountUp"", ""isPartOfComposite"": true },
                { ""path"": ""<Keyboard>/downArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""ShopUIAmountDown"" },
                { ""name"": """", ""path"": ""OneModifier"", ""action"": ""ShopUIAmountDown"", ""isComposite"": true },
                { ""name"": ""modifier"", ""path"": ""<Gamepad>/leftTrigger"", ""groups"": ""Gamepad"", ""action"": ""ShopUIAmountDown"", ""isPartOfComposite"": true },
                { ""name"": ""binding"", ""path"": ""<Gamepad>/dpad/down"", ""groups"": ""Gamepad"", ""action"": ""ShopUIAmountDown"", ""isPartOfComposite"": true },
                { ""path"": ""<Keyboard>/rightArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""ShopUIAmountMax"" },
                { ""name"": """", ""path"": ""OneModifier"", ""action"": ""ShopUIAmountMax"", ""isComposite"": true },
                { ""name"": ""modifier"", ""path"": ""<Gamepad>/leftTrigger"", ""groups"": ""Gamepad"", ""action"": ""ShopUIAmountMax"", ""isPartOfComposite"": true },
                { ""name"": ""binding"", ""path"": ""<Gamepad>/dpad/right"", ""groups"": ""Gamepad"", ""action"": ""ShopUIAmountMax"", ""isPartOfComposite"": true },
                { ""path"": ""<Keyboard>/leftArrow"", ""groups"": ""Keyboard&Mouse"", ""action"": ""ShopUIAmountMin"" },
                { ""name"": """", ""path"": ""OneModifier"", ""action"": ""ShopUIAmountMin"", ""isComposite"": true },
                { ""name"": ""modifier"", ""path"": ""<Gamepad>/leftTrigger"", ""groups"": ""Gamepad"", ""action"": ""ShopUIAmountMin"", ""isPartOfComposite"": true },
                { ""name"": ""binding"", ""path"": ""<Gamepad>/dpad/left"", ""groups"": ""Gamepad"", ""action"": ""ShopUIAmountMin"", ""isPartOfComposite"": true },
                { ""path"": ""<Gamepad>/buttonNorth"", ""groups"": ""Gamepad"", ""action"": ""BlacksmithUIToggleCraftable"" },
                { ""path"": ""<Gamepad>/buttonWest"", ""groups"": ""Gamepad"", ""action"": ""CallEscapePod"" },
                { ""path"": ""<Keyboard>/leftShift"", ""groups"": ""Keyboard&Mouse"", ""action"": ""InventorySwapModifier"" },
                { ""path"": ""<Gamepad>/buttonWest"", ""groups"": ""Gamepad"", ""action"": ""InventorySwapModifier"" },
                { ""path"": ""<Mouse>/leftButton"", ""groups"": ""Keyboard&Mouse"", ""action"": ""InventorySelectAll"" },
                { ""path"": ""<Gamepad>/buttonSouth"", ""interactions"": ""Hold,Press"", ""groups"": ""Gamepad"", ""action"": ""InventorySelectAll"" },
                { ""path"": ""<Gamepad>/buttonWest"", ""groups"": ""Gamepad"", ""action"": ""InventoryQuickSwap"" },
                { ""path"": ""<Mouse>/rightButton"", ""groups"": ""Keyboard&Mouse"", ""action"": ""InventorySelectPartial"" },
                { ""path"": ""<Keyboard>/q"", ""groups"": ""Keyboard&Mouse"", ""action"": ""InventoryDropItem"" },
                { ""path"": ""<Gamepad>/buttonNorth"", ""groups"": ""Gamepad"", ""action"": ""InventoryDropItem"" }
            ]
        },
        {
            ""name"": ""Melee"",
            ""actions"": [
                { ""name"": ""Swing"", ""type"": ""Button"", ""expectedControlType"": ""Button"" }
            ],
            ""bindings"": [
                { ""path"": ""<Mouse>/leftButton"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Swing"" },
                { ""path"": ""<Gamepad>/rightTrigger"", ""groups"": ""Gamepad"", ""action"": ""Swing"" }
            ]
        },
        {
            ""name"": ""BasicItem"",
            ""actions"": [
                { ""name"": ""UseItem"", ""type"": ""Button"", ""expectedControlType"": ""Button"" },
                { ""name"": ""PlaceItem"", ""type"": ""Button"", ""expectedControlType"": ""Button"" }
            ],
            ""bindings"": [
                { ""path"": ""<Mouse>/leftButton"", ""groups"": ""Keyboard&Mouse"", ""action"": ""UseItem"" },
                { ""path"": ""<Gamepad>/rightTrigger"", ""groups"": ""Gamepad"", ""action"": ""UseItem"" },
                { ""path"": ""<Mouse>/leftButton"", ""groups"": ""Keyboard&Mouse"", ""action"": ""PlaceItem"" },
                { ""path"": ""<Gamepad>/rightTrigger"", ""groups"": ""Gamepad"", ""action"": ""PlaceItem"" }
            ]
        },
        {
            ""name"": ""Guns"",
            ""actions"": [
                { ""name"": ""Fire"", ""type"": ""Button"", ""expectedControlType"": ""Button"" }
            ],
            ""bindings"": [
                { ""path"": ""<Mouse>/leftButton"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Fire"" },
                { ""path"": ""<Gamepad>/rightTrigger"", ""groups"": ""Gamepad"", ""action"": ""Fire"" }
            ]
        }
    ],
    ""controlSchemes"": [
        { ""name"": ""Keyboard&Mouse"", ""bindingGroup"": ""Keyboard&Mouse"", ""devices"": [ { ""devicePath"": ""<Keyboard>"" }, { ""devicePath"": ""<Mouse>"" } ] },
        { ""name"": ""Gamepad"", ""bindingGroup"": ""Gamepad"", ""devices"": [ { ""devicePath"": ""<Gamepad>"" } ] }
    ]
}");
        // Player
        m_Player = asset.FindActionMap("Player", throwIfNotFound: true);
        // Each FindAction call passes throwIfNotFound: true. If an action is renamed in the JSON
        // but the matching string here is not changed, construction throws instead of leaving a
        // null field. Move is a Value action of type Vector2 fed by two 2DVector composites (WASD
        // and the arrows) plus the gamepad left stick. As a Value action, it follows the most
        // actuated bound control rather than adding the sources together.
        m_Player_Move = m_Player.FindAction("Move", throwIfNotFound: true);
        // Aim is bound only to the gamepad right stick, under the Gamepad group.
        m_Player_Aim = m_Player.FindAction("Aim", throwIfNotFound: true);
        // AimMouse is a PassThrough action on the mouse position. It forwards every change from
        // its control without the disambiguation a Value action does, so readers get a screen
        // position rather than a stick direction like Aim's.
        m_Player_AimMouse = m_Player.FindAction("AimMouse", throwIfNotFound: true);
        // Interact uses the keyboard E key and the gamepad south button. That gamepad button is
        // also bound to Confirm, DialogContinue and InventorySelectAll in the UI map, so which of
        // them reacts depends on which maps are enabled.
        m_Player_Interact = m_Player.FindAction("Interact", throwIfNotFound: true);
        m_Player_HotbarLeft = m_Player.FindAction("HotbarLeft", throwIfNotFound: true);
        m_Player_HotbarRight = m_Player.FindAction("HotbarRight", throwIfNotFound: true);
        // OpenInventory has two keyboard bindings, Tab and I, plus the gamepad select button.
        // Either key alone triggers the action.
        m_Player_OpenInventory = m_Player.FindAction("OpenInventory", throwIfNotFound: true);
        m_Player_OpenInventoryOrganization = m_Player.FindAction("OpenInventoryOrganization", throwIfNotFound: true);
        // OpenMap and OpenJournal share the gamepad d-pad, on its up and down directions. The UI
        // map's Navigate binds the whole d-pad, so the two maps overlap when both are enabled.
        m_Player_OpenMap = m_Player.FindAction("OpenMap", throwIfNotFound: true);
        m_Player_OpenJournal = m_Player.FindAction("OpenJournal", throwIfNotFound: true);
        // UI
        m_UI = asset.FindActionMap("UI", throwIfNotFound: true);
        // Navigate is a Vector2 Value action that carries the Press interaction at action level.
        // It therefore performs on a press of any bound control rather than continuously while a
        // direction is held. Its bindings mirror Move's: WASD and arrow composites plus the left
        // stick, with the whole d-pad added.
        m_UI_Navigate = m_UI.FindAction("Navigate", throwIfNotFound: true);
        // Confirm and DialogContinue share Enter, Space and the gamepad south button, and
        // DialogContinue also takes the mouse left button. A press of a shared control triggers
        // both actions when both are enabled.
        m_UI_Confirm = m_UI.FindAction("Confirm", throwIfNotFound: true);
        // Escape is bound to Cancel, Dismiss and Pause alike. The gamepad east button covers
        // Cancel and Dismiss, while Pause uses the gamepad start button instead.
        m_UI_Cancel = m_UI.FindAction("Cancel", throwIfNotFound: true);
        m_UI_Dismiss = m_UI.FindAction("Dismiss", throwIfNotFound: true);
        m_UI_Pause = m_UI.FindAction("Pause", throwIfNotFound: true);
        m_UI_DialogContinue = m_UI.FindAction("DialogContinue", throwIfNotFound: true);
        // ApplyChanges, CharacterCustomizationRandomize, BlacksmithUIToggleCraftable and
        // InventoryDropItem all sit on the gamepad north button. Only the last of these also has a
        // keyboard binding, which is Q.
        m_UI_ApplyChanges = m_UI.FindAction("ApplyChanges", throwIfNotFound: true);
        m_UI_CharacterCustomizationRandomize = m_UI.FindAction("CharacterCustomizationRandomize", throwIfNotFound: true);
        m_UI_CharacterCustomizationConfirm = m_UI.FindAction("CharacterCustomizationConfirm", throwIfNotFound: true);
        // MouseDelta is a PassThrough Vector2 on the mouse delta, and it has no gamepad binding.
        // It reports movement since the last update, not a position.
        m_UI_MouseDelta = m_UI.FindAction("MouseDelta", throwIfNotFound: true);
        // PageLeft and PageRight use the left and right arrow keys on keyboard and the triggers on
        // gamepad. The same arrow keys also drive Navigate, ShopUIAmountMin and ShopUIAmountMax.
        m_UI_PageLeft = m_UI.FindAction("PageLeft", throwIfNotFound: true);
        m_UI_PageRight = m_UI.FindAction("PageRight", throwIfNotFound: true);
        // TabLeft and TabRight use the gamepad shoulders only. These are the same shoulders that
        // HotbarLeft and HotbarRight use in the Player map.
        m_UI_TabLeft = m_UI.FindAction("TabLeft", throwIfNotFound: true);
        m_UI_TabRight = m_UI.FindAction("TabRight", throwIfNotFound: true);
        // Each of the four ShopUIAmount actions has a plain arrow key for keyboard and a
        // OneModifier composite for gamepad. The composite performs only while its modifier part
        // (the left trigger) is held and its binding part (one d-pad direction) is pressed. For
        // example, holding the left trigger and pressing d-pad up performs ShopUIAmountUp, while
        // d-pad up alone does not.
        m_UI_ShopUIAmountUp = m_UI.FindAction("ShopUIAmountUp", throwIfNotFound: true);
        m_UI_ShopUIAmountDown = m_UI.FindAction("ShopUIAmountDown", throwIfNotFound: true);
        m_UI_ShopUIAmountMax = m_UI.FindAction("ShopUIAmountMax", throwIfNotFound: true);
        m_UI_ShopUIAmountMin = m_UI.FindAction("ShopUIAmountMin", throwIfNotFound: true);
        m_UI_BlacksmithUIToggleCraftable = m_UI.FindAction("BlacksmithUIToggleCraftable", throwIfNotFound: true);
        // CallEscapePod, InventorySwapModifier and InventoryQuickSwap all use the gamepad west
        // button. On keyboard only InventorySwapModifier has a key, left Shift, which the other
        // two lack.
        m_UI_CallEscapePod = m_UI.FindAction("CallEscapePod", throwIfNotFound: true);
        m_UI_InventorySwapModifier = m_UI.FindAction("InventorySwapModifier", throwIfNotFound: true);
        // On gamepad, InventorySelectAll's south-button binding lists the interactions Hold and
        // Press in that order. The binding can thus report a hold as well as a plain press, and
        // the listed order decides which interaction is checked first. The mouse binding is the
        // left button with no interaction.
        m_UI_InventorySelectAll = m_UI.FindAction("InventorySelectAll", throwIfNotFound: true);
        m_UI_InventoryQuickSwap = m_UI.FindAction("InventoryQuickSwap", throwIfNotFound: true);
        // InventorySelectPartial takes the mouse right button only and has no gamepad binding.
        m_UI_InventorySelectPartial = m_UI.FindAction("InventorySelectPartial", throwIfNotFound: true);
        m_UI_InventoryDropItem = m_UI.FindAction("InventoryDropItem", throwIfNotFound: true);
        // Melee
        m_Melee = asset.FindActionMap("Melee", throwIfNotFound: true);
        // Swing, UseItem, PlaceItem and Fire each bind the mouse left button and the gamepad right
        // trigger. They sit in separate maps, so only the maps the caller enables decide which of
        // them responds.
        m_Melee_Swing = m_Melee.FindAction("Swing", throwIfNotFound: true);
        // BasicItem
        m_BasicItem = asset.FindActionMap("BasicItem", throwIfNotFound: true);
        m_BasicItem_UseItem = m_BasicItem.FindAction("UseItem", throwIfNotFound: true);
        m_BasicItem_PlaceItem = m_BasicItem.FindAction("PlaceItem", throwIfNotFound: true);
        // Guns
        m_Guns = asset.FindActionMap("Guns", throwIfNotFound: true);
        m_Guns_Fire = m_Guns.FindAction("Fire", throwIfNotFound: true);
    }

    /// <summary>
    /// Destroys the asset with UnityEngine.Object.Destroy, because FromJson produced a
    /// ScriptableObject instance. The cached map and action fields are not cleared here and still
    /// refer to the destroyed asset's contents.
    /// </summary>
    public void Dispose()
    {
        UnityEngine.Object.Destroy(asset);
    }

    /// <summary>
    /// Enables every map in the asset at once: Player, UI, Melee, BasicItem and Guns. To turn on a
    /// single map, call the Enable of its struct instead, for example Player.Enable().
    /// </summary>
    public void Enable()
    {
        asset.Enable();
    }

    /// <summary>
    /// Disables all five maps together. A struct's own Disable, such as Guns.Disable(), turns off
    /// only that map and leaves the others as they were.
    /// </summary>
    public void Disable()
    {
        asset.Disable();
    }

    // Player
    private readonly InputActionMap m_Player;
    /// <summary>
    /// The Player action fields are assigned once in the constructor from the Player map and are
    /// never reassigned. The PlayerActions struct reads them by reference.
    /// </summary>
    private readonly InputAction m_Player_Move;
    private readonly InputAction m_Player_Aim;
    private readonly InputAction m_Player_AimMouse;
    private readonly InputAction m_Player_Interact;
    private readonly InputAction m_Player_HotbarLeft;
    private readonly InputAction m_Player_HotbarRight;
    private readonly InputAction m_Player_OpenInventory;
    private readonly InputAction m_Player_OpenInventoryOrganization;
    private readonly InputAction m_Player_OpenMap;
    private readonly InputAction m_Player_OpenJournal;
    /// <summary>
    /// PlayerActions is a lightweight view over the owning instance. It holds only the owner
    /// reference, so copies of it share all state, and the enabled flag lives in the InputActionMap
    /// itself.
    /// </summary>
    public struct PlayerActions
    {
        private @BTSControlls m_Wrapper;
        /// <summary>
        /// The constructor stores the wrapper without checking it. A default(PlayerActions) has a
        /// null wrapper, so any member call on it throws NullReferenceException.
        /// </summary>
        public PlayerActions(@BTSControlls wrapper) { m_Wrapper = wrapper; }
        /// <summary>
        /// Each property returns the same cached InputAction on every call. Handlers subscribed
        /// through one copy of the struct are therefore seen through any other copy.
        /// </summary>
        public InputAction @Move => m_Wrapper.m_Player_Move;
        public InputAction @Aim => m_Wrapper.m_Player_Aim;
        public InputAction @AimMouse => m_Wrapper.m_Player_AimMouse;
        public InputAction @Interact => m_Wrapper.m_Player_Interact;
        public InputAction @HotbarLeft => m_Wrapper.m_Player_HotbarLeft;
        public InputAction @HotbarRight => m_Wrapper.m_Player_HotbarRight;
        public InputAction @OpenInventory => m_Wrapper.m_Player_OpenInventory;
        public InputAction @OpenInventoryOrganization => m_Wrapper.m_Player_OpenInventoryOrganization;
        public InputAction @OpenMap => m_Wrapper.m_Player_OpenMap;
        public InputAction @OpenJournal => m_Wrapper.m_Player_OpenJournal;
        /// <summary>
        /// Get returns the shared Player map. Enable, Disable and enabled below all go through it
        /// rather than through the whole asset.
        /// </summary>
        public InputActionMap Get() { return m_Wrapper.m_Player; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        /// <summary>
        /// This reports the Player map's own enabled state. It can be true while other maps are
        /// off, after Player.Enable() alone, or false while others are on.
        /// </summary>
        public bool enabled => Get().enabled;
        /// <summary>
        /// The implicit conversion lets Player be passed wherever an InputActionMap is expected, by
        /// converting through Get.
        /// </summary>
        public static implicit operator InputActionMap(PlayerActions set) { return set.Get(); }
    }
    /// <summary>
    /// Each read creates a new struct that holds only this reference. Keeping the result in a
    /// variable or reading the property again gives the same actions.
    /// </summary>
    public PlayerActions @Player => new PlayerActions(this);

    // UI
    private readonly InputActionMap m_UI;
    /// <summary>
    /// The UI action fields are cached from the UI map in the constructor. There are twenty-five of
    /// them, matching the twenty-five actions the UI map declares in the JSON.
    /// </summary>
    private readonly InputAction m_UI_Navigate;
    private readonly InputAction m_UI_Confirm;
    private readonly InputAction m_UI_Cancel;
    private readonly InputAction m_UI_Dismiss;
    private readonly InputAction m_UI_Pause;
    private readonly InputAction m_UI_DialogContinue;
    private readonly InputAction m_UI_ApplyChanges;
    private readonly InputAction m_UI_CharacterCustomizationRandomize;
    private readonly InputAction m_UI_CharacterCustomizationConfirm;
    private readonly InputAction m_UI_MouseDelta;
    private readonly InputAction m_UI_PageLeft;
    private readonly InputAction m_UI_PageRight;
    private readonly InputAction m_UI_TabLeft;
    private readonly InputAction m_UI_TabRight;
    private readonly InputAction m_UI_ShopUIAmountUp;
    private readonly InputAction m_UI_ShopUIAmountDown;
    private readonly InputAction m_UI_ShopUIAmountMax;
    private readonly InputAction m_UI_ShopUIAmountMin;
    private readonly InputAction m_UI_BlacksmithUIToggleCraftable;
    private readonly InputAction m_UI_CallEscapePod;
    private readonly InputAction m_UI_InventorySwapModifier;
    private readonly InputAction m_UI_InventorySelectAll;
    private readonly InputAction m_UI_InventoryQuickSwap;
    private readonly InputAction m_UI_InventorySelectPartial;
    private readonly InputAction m_UI_InventoryDropItem;
    /// <summary>
    /// UIActions mirrors PlayerActions for the UI map. It exposes each cached UI action and gives
    /// map-level Enable, Disable and enabled.
    /// </summary>
    public struct UIActions
    {
        private @BTSControlls m_Wrapper;
        /// <summary>
        /// Like the other views, it accepts any wrapper without checks, and a default instance
        /// throws on first use.
        /// </summary>
        public UIActions(@BTSControlls wrapper) { m_Wrapper = wrapper; }
        public InputAction @Navigate => m_Wrapper.m_UI_Navigate;
        public InputAction @Confirm => m_Wrapper.m_UI_Confirm;
        public InputAction @Cancel => m_Wrapper.m_UI_Cancel;
        public InputAction @Dismiss => m_Wrapper.m_UI_Dismiss;
        public InputAction @Pause => m_Wrapper.m_UI_Pause;
        public InputAction @DialogContinue => m_Wrapper.m_UI_DialogContinue;
        public InputAction @ApplyChanges => m_Wrapper.m_UI_ApplyChanges;
        public InputAction @CharacterCustomizationRandomize => m_Wrapper.m_UI_CharacterCustomizationRandomize;
        public InputAction @CharacterCustomizationConfirm => m_Wrapper.m_UI_CharacterCustomizationConfirm;
        public InputAction @MouseDelta => m_Wrapper.m_UI_MouseDelta;
        public InputAction @PageLeft => m_Wrapper.m_UI_PageLeft;
        public InputAction @PageRight => m_Wrapper.m_UI_PageRight;
        public InputAction @TabLeft => m_Wrapper.m_UI_TabLeft;
        public InputAction @TabRight => m_Wrapper.m_UI_TabRight;
        public InputAction @ShopUIAmountUp => m_Wrapper.m_UI_ShopUIAmountUp;
        public InputAction @ShopUIAmountDown => m_Wrapper.m_UI_ShopUIAmountDown;
        public InputAction @ShopUIAmountMax => m_Wrapper.m_UI_ShopUIAmountMax;
        public InputAction @ShopUIAmountMin => m_Wrapper.m_UI_ShopUIAmountMin;
        public InputAction @BlacksmithUIToggleCraftable => m_Wrapper.m_UI_BlacksmithUIToggleCraftable;
        public InputAction @CallEscapePod => m_Wrapper.m_UI_CallEscapePod;
        public InputAction @InventorySwapModifier => m_Wrapper.m_UI_InventorySwapModifier;
        public InputAction @InventorySelectAll => m_Wrapper.m_UI_InventorySelectAll;
        public InputAction @InventoryQuickSwap => m_Wrapper.m_UI_InventoryQuickSwap;
        public InputAction @InventorySelectPartial => m_Wrapper.m_UI_InventorySelectPartial;
        public InputAction @InventoryDropItem => m_Wrapper.m_UI_InventoryDropItem;
        /// <summary>
        /// Get hands back the UI map, so enabling UI through this struct leaves the Player and item
        /// maps as they were.
        /// </summary>
        public InputActionMap Get() { return m_Wrapper.m_UI; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        public bool enabled => Get().enabled;
        /// <summary>
        /// This converts to the UI map, so code that takes an InputActionMap can be given UI
        /// directly.
        /// </summary>
        public static implicit operator InputActionMap(UIActions set) { return set.Get(); }
    }
    /// <summary>
    /// This builds a fresh view on each access and keeps no state of its own.
    /// </summary>
    public UIActions @UI => new UIActions(this);

    // Melee
    private readonly InputActionMap m_Melee;
    /// <summary>
    /// Melee holds a single action, Swing, which shares its two bindings with UseItem, PlaceItem
    /// and Fire.
    /// </summary>
    private readonly InputAction m_Melee_Swing;
    /// <summary>
    /// MeleeActions is the view over the Melee map and works the same way as the other map structs.
    /// </summary>
    public struct MeleeActions
    {
        private @BTSControlls m_Wrapper;
        public MeleeActions(@BTSControlls wrapper) { m_Wrapper = wrapper; }
        public InputAction @Swing => m_Wrapper.m_Melee_Swing;
        public InputActionMap Get() { return m_Wrapper.m_Melee; }
        /// <summary>
        /// Enables only the Melee map, so Swing can listen while BasicItem and Guns, which share
        /// its buttons, stay off.
        /// </summary>
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        public bool enabled => Get().enabled;
        public static implicit operator InputActionMap(MeleeActions set) { return set.Get(); }
    }
    /// <summary>
    /// This is a new view per access, backed by the cached Melee map.
    /// </summary>
    public MeleeActions @Melee => new MeleeActions(this);

    // BasicItem
    private readonly InputActionMap m_BasicItem;
    /// <summary>
    /// UseItem and PlaceItem have the same two bindings. With BasicItem enabled, one press of
    /// either bound control triggers both actions, and callers tell them apart by which action they
    /// listen to.
    /// </summary>
    private readonly InputAction m_BasicItem_UseItem;
    private readonly InputAction m_BasicItem_PlaceItem;
    /// <summary>
    /// BasicItemActions is the view over the BasicItem map.
    /// </summary>
    public struct BasicItemActions
    {
        private @BTSControlls m_Wrapper;
        public BasicItemActions(@BTSControlls wrapper) { m_Wrapper = wrapper; }
        public InputAction @UseItem => m_Wrapper.m_BasicItem_UseItem;
        public InputAction @PlaceItem => m_Wrapper.m_BasicItem_PlaceItem;
        public InputActionMap Get() { return m_Wrapper.m_BasicItem; }
        /// <summary>
        /// Enables both UseItem and PlaceItem together, since they live in the same map.
        /// </summary>
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        public bool enabled => Get().enabled;
        public static implicit operator InputActionMap(BasicItemActions set) { return set.Get(); }
    }
    /// <summary>
    /// This is a new view per access, backed by the cached BasicItem map.
    /// </summary>
    public BasicItemActions @BasicItem => new BasicItemActions(this);

    // Guns
    private readonly InputActionMap m_Guns;
    /// <summary>
    /// Guns holds only Fire, on the mouse left button and the gamepad right trigger.
    /// </summary>
    private readonly InputAction m_Guns_Fire;
    /// <summary>
    /// GunsActions is the view over the Guns map. It has the same Get, Enable, Disable and
    /// conversion members as the other map views.
    /// </summary>
    public struct GunsActions
    {
        private @BTSControlls m_Wrapper;
        public GunsActions(@BTSControlls wrapper) { m_Wrapper = wrapper; }
        public InputAction @Fire => m_Wrapper.m_Guns_Fire;
        public InputActionMap Get() { return m_Wrapper.m_Guns; }
        /// <summary>
        /// Enables only the Guns map, leaving Melee and BasicItem, which share its bindings, in
        /// whatever state they were in.
        /// </summary>
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        public bool enabled => Get().enabled;
        /// <summary>
        /// This converts to the Guns map for code that takes an InputActionMap.
        /// </summary>
        public static implicit operator InputActionMap(GunsActions set) { return set.Get(); }
    }
    /// <summary>
    /// This is a new view per access, backed by the cached Guns map.
    /// </summary>
    public GunsActions @Guns => new GunsActions(this);
}
