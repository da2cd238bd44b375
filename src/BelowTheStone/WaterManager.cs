/*
 * Draws short sprite-sheet ripple animations into a half-resolution offscreen texture, which water
 * shaders read as _WaterAnimTex, and feeds those shaders shared wave and shore values. Callers
 * register a set with AddAnimSet and spawn instances with AnimStart. Update advances each
 * instance's frame clock, writes its per-instance data and drops finished ones. RenderAnims runs
 * as camera rendering begins and instance-draws every live entry into the texture. All state is
 * static and shared by every WaterManager, and Start must run before any set is added, since it
 * creates the shader, material, mesh and texture the sets use.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

namespace BelowTheStone
{
    /// <summary>
    /// Pool of up to k_maxRipples running instances of one animation. Live entries sit at indices 0
    /// to m_count-1, and m_instMatrix and m_instData mirror them in the same order for the
    /// instanced draw. Each data vector is x = frame, y = frame count, z = 0, w = alpha.
    /// </summary>
    public class WaterAnimSet
    {
        public Material m_material;
        public WaterAnim[] m_objs;
        public int m_frameCount;
        public float m_frameDuration;
        public float m_duration;
        public int m_count;
        public float m_width;
        public float m_height;
        public float m_alphaStart;
        public float m_alphaEnd;
        public MaterialPropertyBlock m_mpb;
        public Matrix4x4[] m_instMatrix;
        public Vector4[] m_instData;
    }

    /// <summary>
    /// Of these fields, Update reads only m_shoreStart of set 0, in the wave-progress calculation.
    /// </summary>
    public class WaterSet
    {
        public float m_waveDistortionU;
        public float m_waveDistortionV;
        public float m_shoreEdge;
        public float m_shoreSpeed;
        public float m_shoreStart;
        public float m_shoreEnd;
        public float m_shoreDistortionU;
        public float m_shoreDistortionV;
        public float m_shoreSwirl;
        public Material m_material;
    }

    public class WaterManager : MonoBehaviour
    {
        [SerializeField] public float m_waveDistortionU = 0.02f;
        [SerializeField] public float m_waveDistortionV = 0.02f;
        [SerializeField] public float m_shoreEdge = 0.2f;
        [SerializeField] public float m_shoreSpeed = 0.2f;
        [SerializeField] public float m_shoreStart = 0.3f;
        [SerializeField] public float m_shoreEnd = 0.4f;
        [SerializeField] public float m_shoreDistortionU = 0.01f;
        [SerializeField] public float m_shoreDistortionV = 0.01f;
        [SerializeField] public float m_shoreSwirl = 0.01f;
        [SerializeField] public Color m_groundTint = new Color(0, 0, 0.1f, 0.5f);
        [SerializeField] public Color m_waterTint = new Color(1, 1, 1, 1);
        /// <summary>
        /// Capacity of each set's pool, which keeps one instanced draw under the 1023-instance
        /// limit of DrawMeshInstanced.
        /// </summary>
        private const int k_maxRipples = 512;

        /// <summary>
        /// Next key AddAnimSet hands out; Start resets it to 0.
        /// </summary>
        static private int s_animCount = 0;

        static private Vector4[] s_shaderData = new Vector4[1024];

        static private RenderTexture s_rentex;
        static private int s_width;
        static private int s_height;
        static private Matrix4x4 s_matrix;
        static private Color s_clearColor;
        static private Mesh s_mesh;
        static private Shader s_shader;
        static private RenderTexture s_prevRT;
        static private bool s_canRender;
        static private CommandBuffer s_buffer;
        static private Camera s_camera;
        /// <summary>
        /// Divisor for the offscreen texture size, so a 1920×1080 camera gives a 960×540 texture.
        /// </summary>
        static private int s_screenDivide = 2;

        /// <summary>
        /// Keyed by the values AddAnimSet returns. Update and RenderAnims fetch sets by indices 0
        /// to Count-1, so they rely on keys running from 0 without gaps.
        /// </summary>
        static private Dictionary<int, WaterAnimSet> s_setsAnim = new Dictionary<int, WaterAnimSet>();
        static private Dictionary<int, WaterSet> s_setsWater = new Dictionary<int, WaterSet>();

        static private int s_animSetKey = -1;
        static private int s_waterSetKey = -1;

        static float s_testRad = 0.0f;
        static int s_testTick = 0;

        static float s_waveMovement;
        static float s_waveTime;

        static private int s_texture_ID;
        static private int s_waterInstData1_ID;
        static private int s_waveProgress_ID;
        static private int s_waveDistortionU_ID;
        static private int s_waveDistortionV_ID;
        static private int s_shoreEdge_ID;
        static private int s_shoreDistortionU_ID;
        static private int s_shoreDistortionV_ID;
        static private int s_shoreSwirl_ID;
        static private int s_shoreSpeed_ID;
        static private int s_shoreStart_ID;
        static private int s_shoreEnd_ID;
        static private int s_groundTint_ID;
        static private int s_waterTint_ID;

        static private int s_id1;
        static private int s_id2;

        [SerializeField] public Material m_material;
        [SerializeField] public Material m_materialBlit;

        static private Material s_materialBlit;

        /// <summary>
        /// Unit quad centred on the origin with UVs covering the whole texture, so an instance
        /// matrix with scale 1 gives each ripple one world unit.
        /// </summary>
        static Mesh QuadMesh()
        {
            Mesh mesh = new Mesh();

            var vertices = new[]
            {
                new Vector3(-0.5f, -0.5f),
                new Vector3(0.5f, -0.5f),
                new Vector3(-0.5f, 0.5f),
                new Vector3(0.5f, 0.5f)
            };

            var triangles = new[]
            {
                0, 2, 1, 2, 3, 1
            };
            var uv = new[]
            {
                new Vector2(0, 0),
                new Vector2(1, 0),
                new Vector2(0, 1),
                new Vector2(1, 1),
            };

            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.uv = uv;

            return mesh;
        }

        /// <summary>
        /// Returns the number of sets that existed before this one as the key, so the first call
        /// yields 0, the set Update reads.
        /// </summary>
        public static int AddWaterSet(Material _material)
        {
            WaterSet set = new WaterSet();
            int key = s_setsWater.Count;

            set.m_waveDistortionU = 0.02f;
            set.m_waveDistortionV = 0.02f;
            set.m_shoreSpeed = 0.4f;
            set.m_shoreStart = 0.01f;
            set.m_shoreEnd = 0.7f;
            set.m_shoreEdge = 0.02f;
            set.m_shoreDistortionU = 0.01f; ;
            set.m_shoreDistortionV = 0.01f;
            set.m_shoreSwirl = 0.015f;
            set.m_material = _material;

            s_setsWater.Add(key, set);

            return key;
        }

        /// <summary>
        /// The material copies the blit material stored by Init and then swaps in the ripple
        /// shader. Total duration is frames times frame duration, e.g. 10 × 0.1 s = 1.0 s, and
        /// Update fades alpha across it from _alphaStart to _alphaEnd.
        /// </summary>
        public static int AddAnimSet(Texture2D _texture, int _frameCount, float _frameDuration, float _alphaStart, float _alphaEnd)
        {
            var key = s_animCount;
            WaterAnimSet set = new WaterAnimSet();
            set.m_material = new Material(s_materialBlit);
            set.m_material.mainTexture = _texture;
            set.m_material.shader = s_shader;
            set.m_frameCount = _frameCount;
            set.m_frameDuration = _frameDuration;
            set.m_alphaStart = _alphaStart;
            set.m_alphaEnd = _alphaEnd;
            set.m_duration = _frameDuration * _frameCount;
            set.m_mpb = new MaterialPropertyBlock();
            set.m_instMatrix = new Matrix4x4[k_maxRipples];
            set.m_instData = new Vector4[k_maxRipples];
            set.m_objs = new WaterAnim[k_maxRipples];

            s_setsAnim.Add(key, set);
            s_animCount++;

            return key;
        }

        public static void RemoveAnimSet(int i_key)
        {
            s_setsAnim.Remove(i_key);
        }

        /// <summary>
        /// Appends one instance at the end of the live range. When 512 are already running, the
        /// request is silently dropped. An unknown _setID throws from the dictionary lookup.
        /// </summary>
        public static void AnimStart(int _setID, Vector3 _position, float _rotation)
        {
            var set = s_setsAnim[_setID];

            if (set.m_count < k_maxRipples)
            {
                // Edits the pool slot in place through a ref rather than a copy.
                ref var obj = ref set.m_objs[set.m_count];

                obj.m_position = _position;
                obj.m_time = 0.0f;
                obj.m_timeTotal = 0.0f;
                obj.m_frame = 0;
                obj.m_rotation = Quaternion.identity;
                // _rotation is taken as degrees about the Z axis.
                obj.m_rotation.eulerAngles = new Vector3(0, 0, _rotation);

                // Instance data is filled at once, so a ripple started this frame is drawn at
                // frame 0 with its starting alpha before Update first touches it.
                set.m_instMatrix[set.m_count] = Matrix4x4.TRS(obj.m_position, obj.m_rotation, new Vector3(1, 1, 1));
                set.m_instData[set.m_count].x = obj.m_frame;
                set.m_instData[set.m_count].y = set.m_frameCount;
                set.m_instData[set.m_count].z = 0.0f;
                set.m_instData[set.m_count].w = set.m_alphaStart;

                set.m_count++;
            }
        }

        /// <summary>
        /// Draws only for the main camera captured in Init. It rebuilds the projection from that
        /// camera's current orthographic view so the texture lines up with the screen. Example:
        /// size 5, aspect 16/9 and the camera at (0,0) give left −8.89, right 8.89, bottom −5 and
        /// top 5.
        /// </summary>
        private void RenderAnims(ScriptableRenderContext context, Camera camera)
        {
            if (camera != s_camera)
            {
                return;
            }
            var camWidth = camera.orthographicSize * camera.aspect;
            var camHeight = camera.orthographicSize;
            var left = camera.transform.position.x - camWidth;
            var bottom = camera.transform.position.y - camHeight;
            var right = camera.transform.position.x + camWidth;
            var top = camera.transform.position.y + camHeight;


            s_matrix = Matrix4x4.Ortho(left, right, bottom, top, -64, 1000);

            {
                int count = s_setsAnim.Count;

                s_buffer.Clear();
                s_buffer.SetProjectionMatrix(s_matrix);
                s_buffer.SetRenderTarget(s_rentex);
                // Clears colour only, not depth, to opaque black, so ripples from the previous
                // frame don't linger.
                s_buffer.ClearRenderTarget(false, true, s_clearColor);

                for (int i = 0; i < count; i++)
                {
                    var set = s_setsAnim[i];

                    // Empty sets are skipped. The block carries the whole 512-entry data array,
                    // but only the first m_count instances are drawn.
                    if (set.m_count > 0)
                    {
                        set.m_mpb.Clear();
                        set.m_mpb.SetVectorArray(s_waterInstData1_ID, set.m_instData);

                        s_buffer.DrawMeshInstanced(s_mesh, 0, set.m_material, -1, set.m_instMatrix, set.m_count, set.m_mpb);
                    }
                }

                // Executed immediately rather than queued on the render context.
                Graphics.ExecuteCommandBuffer(s_buffer);
            }
        }

        /// <summary>
        /// Calling this again releases the previous command buffer and render texture before
        /// replacing them. A missing camera or shader is only logged.
        /// </summary>
        void Init()
        {
            s_camera = Camera.main;
            s_materialBlit = m_materialBlit;
            if (s_buffer != null)
            {
                s_buffer.Release();
            }
            s_buffer = new CommandBuffer();

            s_mesh = QuadMesh();

            if (!s_camera)
            {
                Debug.LogError("Main Camera not found");
            }

            s_shader = Shader.Find("Below The Stone/2D/BTS_WaterBlit");
            if (!s_shader)
            {
                Debug.LogError("Ripple shader not found");
            }
            s_width = s_camera.pixelWidth / s_screenDivide;
            s_height = s_camera.pixelHeight / s_screenDivide;
            if (s_rentex != null)
            {
                s_rentex.Release();
                Destroy(s_rentex);
            }
            // Point-filtered ARGB32 with no depth buffer, sized to the camera's pixels divided by
            // s_screenDivide.
            s_rentex = new RenderTexture(s_width, s_height, 0, RenderTextureFormat.ARGB32);

            s_rentex.filterMode = FilterMode.Point;
            s_rentex.Create();

            // Provisional pixel-space projection; RenderAnims replaces s_matrix with a world-space
            // one before each draw.
            s_matrix = Matrix4x4.Ortho(0, s_camera.pixelWidth - 1, s_camera.pixelHeight - 1, 0, -64, 1000);
            s_clearColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        }

        /// <summary>
        /// Property IDs are cached before Init, and s_animCount is reset after it, so sets added
        /// from here on get keys from 0.
        /// </summary>
        private void Start()
        {
            s_texture_ID = Shader.PropertyToID("_WaterAnimTex");
            s_waterInstData1_ID = Shader.PropertyToID("_WaterInstData1");
            s_waveProgress_ID = Shader.PropertyToID("_WaveProgress");
            s_waveDistortionU_ID = Shader.PropertyToID("_WaveDistortionU");
            s_waveDistortionV_ID = Shader.PropertyToID("_WaveDistortionV");
            s_shoreEdge_ID = Shader.PropertyToID("_ShoreEdge");
            s_shoreDistortionU_ID = Shader.PropertyToID("_ShoreDistortionU");
            s_shoreDistortionV_ID = Shader.PropertyToID("_ShoreDistortionV");
            s_shoreSwirl_ID = Shader.PropertyToID("_ShoreSwirl");
            s_shoreSpeed_ID= Shader.PropertyToID("_ShoreSpeed");
            s_shoreStart_ID = Shader.PropertyToID("_ShoreStart");
            s_shoreEnd_ID = Shader.PropertyToID("_ShoreEnd");
            s_groundTint_ID = Shader.PropertyToID("_GroundTint");
            s_waterTint_ID = Shader.PropertyToID("_WaterTint");
            Init();

            s_animCount = 0;
            if (s_waterSetKey < 0)
            {
                // Registers the default water set with this component's material, which Update
                // reads as set 0.
                AddWaterSet(m_material);
            }

        }

        /// <summary>
        /// Paired with OnDisable, so RenderAnims is hooked once per enabled manager and stops
        /// drawing while the manager is disabled.
        /// </summary>
        private void OnEnable()
        {
            RenderPipelineManager.beginCameraRendering += RenderAnims;
        }
        private void OnDisable()
        {
            RenderPipelineManager.beginCameraRendering -= RenderAnims;

        }

        void Update()
        {
            {
                int count = s_setsAnim.Count;
                {
                    for (int i = 0; i < count; i++)
                    {
                        var set = s_setsAnim[i];
                        for (int j = 0; j < set.m_count; j++)
                        {
                            ref var anim = ref set.m_objs[j];

                            // A finished entry is replaced by the last live one, and j steps back
                            // so the moved entry is checked in the same pass. Example: with 3 live
                            // and entry 0 done, entry 2 moves to 0, m_count becomes 2, and index 0
                            // is checked again.
                            if (anim.m_frame >= set.m_frameCount)
                            {
                                if (j < set.m_count - 1)
                                {
                                    set.m_count--;
                                    set.m_objs[j] = set.m_objs[set.m_count];
                                    set.m_instMatrix[j] = set.m_instMatrix[set.m_count];
                                    set.m_instData[j] = set.m_instData[set.m_count];
                                    j--;
                                }
                                else
                                {
                                    set.m_count--;
                                }

                                continue;
                            }
                            else
                            {
                                // When a frame's time is used up, the current frame index and an
                                // alpha faded by the elapsed fraction are written, then the frame
                                // advances. m_time resets to 0 instead of carrying the overshoot.
                                // Example: ripple1 at 0.5 s of 1.0 s gets alpha Lerp(0.6, 0, 0.5)
                                // = 0.3.
                                if (anim.m_time >= set.m_frameDuration)
                                {
                                    set.m_instMatrix[j] = Matrix4x4.TRS(anim.m_position, anim.m_rotation, new Vector3(1, 1, 1));
                                    set.m_instData[j].x = anim.m_frame;
                                    set.m_instData[j].y = set.m_frameCount;
                                    set.m_instData[j].z = 0.0f;
                                    set.m_instData[j].w = Mathf.Lerp(set.m_alphaStart, set.m_alphaEnd, (anim.m_timeTotal / set.m_duration));
                                    anim.m_time = 0.0f;
                                    anim.m_frame++;
                                }

                                anim.m_time += Time.deltaTime;
                                anim.m_timeTotal += Time.deltaTime;
                                // Clamping keeps the Lerp fraction at most 1.
                                if (anim.m_timeTotal > set.m_duration)
                                {
                                    anim.m_timeTotal = set.m_duration;
                                }
                            }
                        }
                    }
                }
            }

            Shader.SetGlobalTexture(s_texture_ID, s_rentex);
            Shader.SetGlobalFloat(s_waveDistortionU_ID, m_waveDistortionU);
            Shader.SetGlobalFloat(s_waveDistortionV_ID, m_waveDistortionV);
            Shader.SetGlobalFloat(s_shoreEdge_ID, m_shoreEdge);
            Shader.SetGlobalFloat(s_shoreSpeed_ID, m_shoreSpeed);
            Shader.SetGlobalFloat(s_shoreStart_ID, m_shoreStart);
            Shader.SetGlobalFloat(s_shoreEnd_ID, m_shoreEnd);
            Shader.SetGlobalFloat(s_shoreDistortionU_ID, m_shoreDistortionU);
            Shader.SetGlobalFloat(s_shoreDistortionV_ID, m_shoreDistortionV);
            Shader.SetGlobalFloat(s_shoreSwirl_ID, m_shoreSwirl);
            Shader.SetGlobalFloat(s_shoreSpeed_ID, m_shoreSpeed);
            Shader.SetGlobalColor(s_groundTint_ID, m_groundTint);
            Shader.SetGlobalColor(s_waterTint_ID, m_waterTint);
            var waterSet = s_setsWater[0];
            // PingPong swings from 0 to m_shoreEnd and is shifted by m_shoreStart, and SmoothStep
            // eases from m_shoreStart to set 0's m_shoreStart + m_shoreEnd. With the defaults
            // (speed 0.2, end 0.4), the cycle lasts 4 s, t runs from 0.3 to 0.7, and the output
            // runs from about 0.32 to 0.39.
            Shader.SetGlobalFloat(s_waveProgress_ID, Mathf.SmoothStep(m_shoreStart, waterSet.m_shoreStart + m_shoreEnd, Mathf.PingPong(Time.time * m_shoreSpeed, m_shoreEnd) + m_shoreStart));
        }
    }
}
