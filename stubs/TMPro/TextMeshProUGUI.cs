// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI (UI text).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
