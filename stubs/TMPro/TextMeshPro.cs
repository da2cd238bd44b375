// Stand-in for TextMesh Pro's TMPro.TextMeshPro (world-space text).
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
