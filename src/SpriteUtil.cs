// Sprite helpers.
using UnityEngine;

public static class SpriteUtil
{
    // The first secondary texture of the sprite (such as an emission mask), or null.
    public static Texture GetSecondaryTexture(Sprite sprite)
    {
        SecondarySpriteTexture[] textures = new SecondarySpriteTexture[sprite.GetSecondaryTextureCount()];
        sprite.GetSecondaryTextures(textures);
        return textures.Length > 0 ? textures[0].texture : null;
    }
}
