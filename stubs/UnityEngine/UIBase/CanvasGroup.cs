// Stand-in for Unity's UnityEngine.CanvasGroup (alpha is stored; interactable is honoured by Selectable.IsInteractable).
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;
        [field: SerializeField] public bool interactable { get; set; } = true;
    }
}
