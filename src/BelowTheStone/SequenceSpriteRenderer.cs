/*
 * Shows one sprite from an indexed array on a SpriteRenderer; SetTerm ignores indices outside
 * 0..TermCount-1 and leaves the current sprite.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class SequenceSpriteRenderer : MonoBehaviour
    {
        [SerializeField] SpriteRenderer spriteRenderer;
        [SerializeField] Sprite[] sequenceSprites;

        public int TermCount => sequenceSprites.Length;

        public void SetTerm(int term)
        {
            if (term >= 0 && term < sequenceSprites.Length)
            {
                spriteRenderer.sprite = sequenceSprites[term];
            }
        }
    }
}
