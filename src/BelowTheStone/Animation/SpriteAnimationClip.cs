// One named clip of a SpriteAnimationSheet: its frames in play order and the rate they play at.
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.Animation
{
    [System.Serializable]
    public class SpriteAnimationClip
    {
        [SerializeField] private float frameRate = 7.0f;
        [SerializeField] private List<SpriteAnimationFrame> frames = new List<SpriteAnimationFrame>();

        public float FrameRate => frameRate;

        public int TotalFrames => frames.Count;

        public SpriteAnimationFrame GetFrame(int index)
        {
            return frames[index];
        }

        public void OnValidate(SpriteAnimationSheet sheet, string clipName)
        {
            // The animator divides by the frame rate and wraps frame indices by the frame count.
            if (frameRate <= 0)
            {
                frameRate = 1;
            }
            if (frames.Count == 0)
            {
                Debug.LogWarning("Animation clip [" + clipName + "] in sheet [" + sheet.name + "] has no frames", sheet);
            }
        }
    }
}
