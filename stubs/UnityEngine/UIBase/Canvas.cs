// Stand-in for Unity's UnityEngine.Canvas (a stored camera; nothing is drawn).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [field: SerializeField] public Camera worldCamera { get; set; }
    }
}
