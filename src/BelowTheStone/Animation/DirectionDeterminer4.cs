/*
 * Direction determiner that returns index 0 for every direction given.
 */
using UnityEngine;

namespace BelowTheStone.Animation
{
    public class DirectionDeterminer4 : ISpriteDirectionDeterminer
    {
        public int DetermineDirection(Vector2 direction)
        {
            return 0;
        }
    }
}
