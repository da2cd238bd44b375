// Stand-in for Unity's UnityEngine.UI.ScrollRect (a stored scroll position; no content layout).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [field: SerializeField] public Vector2 normalizedPosition { get; set; }
    }
}
