// Stand-in for the Input System's InputBinding: one binding of an action as read from the actions asset.
namespace UnityEngine.InputSystem
{
    public struct InputBinding
    {
        public string name { get; set; }
        public string path { get; set; }
        public string effectivePath => path;
        public string interactions { get; set; }
        public string processors { get; set; }
        public string groups { get; set; }
        public string action { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
    }
}
