/*
 * Draws a key from a number of up to 12 bits: each child Image is one tooth, and each tooth takes
 * two bits, lowest first, as an index into toothSprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BelowTheStone
{
    public  class KeyDisplayUI : MonoBehaviour
    {
        [Range(0, 4095)]
        public short keyValue;

        [SerializeField]
        private Sprite[] toothSprite;

        private readonly List<Image> teethRenderers = new List<Image>(10);

        private void Awake()
        {
            foreach (Transform transform in transform)
            {
                Image sr = transform.GetComponent<Image>();
                if (sr)
                {
                    teethRenderers.Add(sr);
                }
            }
        }

        private void Update()
        {
            // The clamped value is written back, so out-of-range inspector values are kept in
            // range.
            short value = (short)System.Math.Clamp((int)keyValue, 0, 0xFFF);
            keyValue = value;
            for (int i = 0; i < teethRenderers.Count; i++)
            {
                // Example: 27 gives teeth 3, 2 and 1, then 0 for the rest; toothSprite needs four
                // entries.
                int tooth = (value % 4);
                value >>= 2;
                teethRenderers[i].sprite = toothSprite[tooth];
                teethRenderers[i].SetNativeSize();
            }
        }
    }
}
