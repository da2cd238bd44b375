// Turns a facing direction into the index of the sprite orientation to show.
using UnityEngine;

namespace BelowTheStone.Animation
{
    public interface ISpriteDirectionDeterminer
    {
        int DetermineDirection(Vector2 direction);
    }
}
