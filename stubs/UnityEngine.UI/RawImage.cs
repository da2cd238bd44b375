// Stand-in for Unity's UnityEngine.UI.RawImage (a stored texture).
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [field: SerializeField] public Texture texture { get; set; }
    }
}
