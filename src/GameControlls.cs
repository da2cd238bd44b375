// The older input actions of the equipped tools (maps Pickaxe, Crossbow), in the shape the Input System generates from its actions asset.
using System;
using UnityEngine.InputSystem;

public partial class @GameControlls : IDisposable
{
    public InputActionAsset asset { get; }
    public @GameControlls()
    {
        asset = InputActionAsset.FromJson(@"{
    ""name"": ""GameControlls"",
    ""maps"": [
        {
            ""name"": ""Pickaxe"",
            ""actions"": [
                { ""name"": ""Swing"", ""type"": ""Button"", ""expectedControlType"": ""Button"" }
            ],
            ""bindings"": [
                { ""path"": ""<Mouse>/leftButton"", ""groups"": ""Keyboard&Mouse"", ""action"": ""Swing"" },
                { ""path"": ""<Gamepad>/rightTrigger"", ""groups"": ""Gamepad"", ""action"": ""Swing"" }
            ]
        },
        {
            ""name"": ""Crossbow"",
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
        // Pickaxe
        m_Pickaxe = asset.FindActionMap("Pickaxe", throwIfNotFound: true);
        m_Pickaxe_Swing = m_Pickaxe.FindAction("Swing", throwIfNotFound: true);
        // Crossbow
        m_Crossbow = asset.FindActionMap("Crossbow", throwIfNotFound: true);
        m_Crossbow_Fire = m_Crossbow.FindAction("Fire", throwIfNotFound: true);
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(asset);
    }

    public void Enable()
    {
        asset.Enable();
    }

    public void Disable()
    {
        asset.Disable();
    }

    // Pickaxe
    private readonly InputActionMap m_Pickaxe;
    private readonly InputAction m_Pickaxe_Swing;
    public struct PickaxeActions
    {
        private @GameControlls m_Wrapper;
        public PickaxeActions(@GameControlls wrapper) { m_Wrapper = wrapper; }
        public InputAction @Swing => m_Wrapper.m_Pickaxe_Swing;
        public InputActionMap Get() { return m_Wrapper.m_Pickaxe; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        public bool enabled => Get().enabled;
        public static implicit operator InputActionMap(PickaxeActions set) { return set.Get(); }
    }
    public PickaxeActions @Pickaxe => new PickaxeActions(this);

    // Crossbow
    private readonly InputActionMap m_Crossbow;
    private readonly InputAction m_Crossbow_Fire;
    public struct CrossbowActions
    {
        private @GameControlls m_Wrapper;
        public CrossbowActions(@GameControlls wrapper) { m_Wrapper = wrapper; }
        public InputAction @Fire => m_Wrapper.m_Crossbow_Fire;
        public InputActionMap Get() { return m_Wrapper.m_Crossbow; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
        public bool enabled => Get().enabled;
        public static implicit operator InputActionMap(CrossbowActions set) { return set.Get(); }
    }
    public CrossbowActions @Crossbow => new CrossbowActions(this);
}
