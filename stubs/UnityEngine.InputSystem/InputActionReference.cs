// Stand-in for the Input System's InputActionReference: an asset pointing at one action.
namespace UnityEngine.InputSystem
{
    public class InputActionReference : ScriptableObject
    {
        InputAction m_Action;

        public InputAction action => m_Action;

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.m_Action = action;
            return reference;
        }
    }
}
