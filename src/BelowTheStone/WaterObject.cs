/*
 * Drives one object in water. Each frame it copies its water colours and wave settings, its pivot
 * and the current depth from the parent TopDownConstraint into every child renderer's property
 * block. While that depth is below zero, it spawns ripples under the object, alternating between
 * the two ripple kinds, and it spawns them faster while the root moves than while it stands still.
 * Because of ExecuteAlways, this also runs in edit mode.
 */
using UnityEngine;

namespace BelowTheStone
{
    [ExecuteAlways]
    public class WaterObject : MonoBehaviour
    {
        [SerializeField] public Color m_waterColor = new Color(0, 0.2f, 1, 1.0f);
        [SerializeField] public Color m_waterColorAdd = new Color(0, 0.02f, 0.1f, 1.0f);
        [SerializeField] public Color m_waterColorDeep = new Color(0, 0.02f, 0.1f, 1.0f);
        [SerializeField] public float m_waterTotalDepth = 0.2f;
        [SerializeField] public float m_waterWavesHorz = 8.0f;
        [SerializeField] public float m_waterWavesVert = 16.0f;
        [SerializeField] public float m_waterWavesSpeed = 0.7f;
        [SerializeField] public float m_waterWavesStrength = 0.013f;
        [SerializeField] public float m_yOffset;
        /// <summary>
        /// Resolved once when the class loads and shared by all instances.
        /// </summary>
        private static int m_waterColor_ID = Shader.PropertyToID("_WaterColor");
        private static int m_waterColorAdd_ID = Shader.PropertyToID("_WaterColorAdd");
        private static int m_waterColorDeep_ID = Shader.PropertyToID("_WaterColorDeep");
        private static int m_waterTotalDepth_ID = Shader.PropertyToID("_WaterTotalDepth");
        private static int m_waterDepth_ID = Shader.PropertyToID("_WaterDepth");
        private static int m_waterWavesHorz_ID = Shader.PropertyToID("_WaterWavesHorz");
        private static int m_waterWavesVert_ID = Shader.PropertyToID("_WaterWavesVert");
        private static int m_waterWavesSpeed_ID = Shader.PropertyToID("_WaterWavesSpeed");
        private static int m_waterWavesStrength_ID = Shader.PropertyToID("_WaterWavesStrength");
        private static int m_pivot_ID = Shader.PropertyToID("_Pivot");

        Renderer[] m_renderers;
        MaterialPropertyBlock m_mpb;

        int m_rippleID = -1;

        TopDownConstraint m_topDownContraint;

        Transform m_root;
        float m_time;
        Vector3 m_oldpos;
        int m_tick;

        /// <summary>
        /// Renderers are cached once in Start; call this again if child renderers are added or
        /// removed.
        /// </summary>
        public void GetRenderers()
        {
            m_renderers = GetComponentsInChildren<Renderer>();
        }

        void Start()
        {
            var cam = Camera.main;

            m_root = transform.root;
            m_oldpos = m_root.position;
            // GetComponentInParent also searches this object itself. Update reads the constraint's
            // height every frame.
            m_topDownContraint = gameObject.GetComponentInParent<TopDownConstraint>();
            m_mpb = new MaterialPropertyBlock();
            GetRenderers();
        }

        void Update()
        {
            m_time -= Time.deltaTime;
            {
                float depth = m_topDownContraint.topDownHeight;
                var diff = m_root.position - m_oldpos;
                // m_time counts down to the next ripple.
                if (m_time <= 0 && depth < 0)
                {
                    // Moving more than 0.001 units since last frame spawns a ripple every 0.04 s
                    // (about 25 per second). Standing still spawns one every 0.2 s (5 per second).
                    if (Vector3.Distance(m_root.position, m_oldpos) > 0.001f)
                    {
                        m_time = 0.04f;
                    }
                    else
                    {
                        m_time = 0.2f;
                    }
                    var ripplePosition = transform.position;
                    // Depth is negative here, so the ripple moves down by half of it; e.g. depth
                    // −0.4 lowers it by 0.2.
                    ripplePosition.y += depth * 0.5f;
                    if (m_tick == 0)
                    {
                        WaterAnimSets.StartRipple1(ripplePosition);
                    }
                    else
                    {
                        WaterAnimSets.StartRipple2(ripplePosition);
                    }
                    // m_tick flips 0, 1, 0, … so the two ripple kinds alternate.
                    m_tick = (m_tick + 1) % 2;
                }
                for (int i = 0; i < m_renderers.Length; i++)
                {
                    // Reading the current block first keeps any other properties already set on
                    // the renderer.
                    m_renderers[i].GetPropertyBlock(m_mpb);

                    m_mpb.SetColor(m_waterColor_ID, m_waterColor);
                    m_mpb.SetColor(m_waterColorAdd_ID, m_waterColorAdd);
                    m_mpb.SetColor(m_waterColorDeep_ID, m_waterColorDeep);
                    m_mpb.SetFloat(m_waterTotalDepth_ID, m_waterTotalDepth);
                    m_mpb.SetFloat(m_waterWavesHorz_ID, m_waterWavesHorz);
                    m_mpb.SetFloat(m_waterWavesVert_ID, m_waterWavesVert);
                    m_mpb.SetFloat(m_waterWavesSpeed_ID, m_waterWavesSpeed);
                    m_mpb.SetFloat(m_waterWavesStrength_ID, m_waterWavesStrength);
                    m_mpb.SetVector(m_pivot_ID, transform.position);
                    m_mpb.SetFloat(m_waterDepth_ID, depth);

                    m_renderers[i].SetPropertyBlock(m_mpb);
                }
            }
            // Stored last, so next frame's distance check measures this frame's movement.
            m_oldpos = m_root.position;
        }
    }
}
