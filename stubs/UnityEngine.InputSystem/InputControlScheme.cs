// Stand-in for the Input System's InputControlScheme: the name of the user's scheme ("Keyboard&Mouse" or "Gamepad").
namespace UnityEngine.InputSystem
{
    public struct InputControlScheme
    {
        internal InputControlScheme(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public override string ToString() => name;
    }
}
