/*
 * Registers two ripple sprite-sheet animations with WaterManager once, keeping their IDs in
 * statics shared by all instances, and offers static calls that spawn either ripple at a world
 * position.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace BelowTheStone
{
    public class WaterAnimSets : MonoBehaviour
    {
        private static int s_ripple1_ID = -1;
        private static int s_ripple2_ID = -1;


        [SerializeField] public Texture2D m_textureRipple1;
        [SerializeField] public Texture2D m_textureRipple2;

        void Start()
        {
            // The -1 check means only the first instance to start registers the sets.
            // WaterManager.Start must already have run, because AddAnimSet copies the blit
            // material it stores.
            if (s_ripple1_ID < 0)
            {
                s_ripple1_ID = WaterManager.AddAnimSet(m_textureRipple1, 10, 0.1f, 0.6f, 0.0f);
            }
            if (s_ripple2_ID < 0)
            {
                s_ripple2_ID = WaterManager.AddAnimSet(m_textureRipple2, 10, 0.12f, 0.5f, 0.0f);
            }

        }

        /// <summary>
        /// Does nothing until Start has registered the set.
        /// </summary>
        public static void StartRipple1(Vector3 i_position, float rotation = 0)
        {
            if (s_ripple1_ID >= 0)
            {
                WaterManager.AnimStart(s_ripple1_ID, i_position, 0.0f);
            }
        }

        public static void StartRipple2(Vector3 i_position, float rotation = 0)
        {
            if (s_ripple2_ID >= 0)
            {
                WaterManager.AnimStart(s_ripple2_ID, i_position, 0.0f);
            }
        }

    }

}
