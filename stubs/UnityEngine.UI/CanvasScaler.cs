// Stand-in for Unity's UnityEngine.UI.CanvasScaler (a stored scale factor).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        [field: SerializeField] public float scaleFactor { get; set; } = 1f;
    }
}
