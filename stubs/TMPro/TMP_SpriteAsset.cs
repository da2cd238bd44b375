// Stand-in for TextMesh Pro's TMPro.TMP_SpriteAsset (an asset that is only passed around).
using UnityEngine;

namespace TMPro
{
    public class TMP_SpriteAsset : ScriptableObject
    {
    }
}
