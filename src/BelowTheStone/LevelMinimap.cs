/*
 * Draws a 48 by 48 pixel minimap centred on the player into a render texture shown by a RawImage,
 * and keeps the coordinate labels current. Start builds the quad, texture and projection, then
 * waits for a level before rendering begins. Update reveals fog-of-war circles where the player
 * walks. Each camera render steps a state machine: Idle captures the map origin and clears the
 * command buffer, Rendering records one instanced batch of cells, and after the third batch the
 * buffer runs and the cycle restarts.
 */
using System;
using System.Collections;
using BelowTheStone.LevelSystem;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace BelowTheStone
{
    public class LevelMinimap : MonoBehaviour
    {
        [SerializeField] private RawImage mapImage = null;
        [SerializeField] private Transform playerTransform = null;
        [SerializeField] private Transform escapePodTransform = null;
        [SerializeField] private EscapePodArea escapePodArea = null;
        [SerializeField] private TextMeshProUGUI positionLabelX = null;
        [SerializeField] private TextMeshProUGUI positionLabelY = null;
        [SerializeField] private Material mapRenderingMaterial = null;

        private readonly Color airBlockColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
        private readonly Color wallColor = new Color(0.3f, 0.1f, 0.0f, 0.6f);

        /// <summary>
        /// Instances per DrawMeshInstanced call; 48 × 48 = 2304 cells split into batches of 1020,
        /// 1020 and 264.
        /// </summary>
        private const int INSTANCING_BUFFER_SIZE = 1020;

        private readonly Matrix4x4[] matrices = new Matrix4x4[INSTANCING_BUFFER_SIZE];
        private readonly Vector4[] colors = new Vector4[INSTANCING_BUFFER_SIZE];

        private const int MINIMAP_WIDTH = 48;
        private const int MINIMAP_HEIGHT = 48;
        private const int MINIMAP_TOTAL_PIXELS = MINIMAP_WIDTH * MINIMAP_HEIGHT;

        private MaterialPropertyBlock mpb;
        private Mesh quad;
        private CommandBuffer cmd;
        private RenderTexture rt;
        private Matrix4x4 projectionMatrix;
        private int colorShaderPropertyID;
        private LevelGrid levelGrid;
        private int currentBatch;
        private int currentGridIndex;

        /// <summary>
        /// False until Start has found a level, which keeps Update and OnRender from touching the
        /// grid or fog before then.
        /// </summary>
        private bool ReadyToRenderMap => levelGrid != null;

        /// <summary>
        /// Holds the origin, player and escape pod positions captured at the start of a map pass,
        /// so every batch of that pass uses the same frame of reference.
        /// </summary>
        private GridGeneratorData ggd = new GridGeneratorData();
        private MapGenerationState mapGenerationState;
        private SpatialCircleCollection fogOfWar;
        /// <summary>
        /// Points at the most recently woken minimap, so other code can add fog-of-war circles
        /// through TryAddFogOfWarCircle.
        /// </summary>
        public static LevelMinimap Current { get; private set; }

        private void Awake()
        {
            Current = this;
        }

        IEnumerator Start()
        {
            mpb = new MaterialPropertyBlock();
            cmd = new CommandBuffer
            {
                name = "Minimap Render"
            };

            quad = QuadMesh();
            // Only the translation entries m03 and m13 are overwritten per cell later, so every
            // matrix must start as identity with unit scale.
            for (int i = 0; i < INSTANCING_BUFFER_SIZE; ++i)
                matrices[i] = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);

            colorShaderPropertyID = Shader.PropertyToID("_Color");

            // Point filtering keeps each cell a sharp square when the 48-pixel texture is scaled
            // up in the UI.
            rt = new RenderTexture(MINIMAP_WIDTH, MINIMAP_HEIGHT, 0, RenderTextureFormat.ARGB32);
            rt.filterMode = FilterMode.Point;
            rt.Create();

            // Maps 0..48 on both axes onto the texture, so a unit quad translated to (x, y) fills
            // exactly pixel (x, y).
            projectionMatrix = Matrix4x4.Ortho(0, MINIMAP_WIDTH, 0, MINIMAP_HEIGHT, -10, 10);

            mapImage.texture = rt;

            if (playerTransform == null)
                playerTransform = PlayerObject.Client.transform;
            if (escapePodArea == null)
                escapePodArea = FindObjectOfType<EscapePodArea>();

            // Rendering and fog of war both need the level grid, so setup stops here until
            // LevelManager has a level.
            while (LevelManager.CurrentLevel == null)
                yield return null;

            levelGrid = LevelManager.CurrentLevel.levelGrid;
            fogOfWar = new SpatialCircleCollection(levelGrid);
            // Reveals a radius-24 area around the world origin from the start.
            fogOfWar.AddCircle(new float2(0), 24);
        }

        private void OnEnable()
        {
            // beginCameraRendering fires once for every camera that renders, so each camera render
            // advances the map by one state step.
            RenderPipelineManager.beginCameraRendering += OnRender;
        }

        private void OnDisable()
        {
            RenderPipelineManager.beginCameraRendering -= OnRender;
        }

        private void OnDestroy()
        {
            cmd?.Dispose();
            Destroy(rt);
            Destroy(quad);
        }

        private void Update()
        {
            if (ReadyToRenderMap)
            {
                // Re-read every frame, so a change of level in LevelManager is picked up without
                // restarting.
                levelGrid = LevelManager.CurrentLevel.levelGrid;
                float2 playerPos = (Vector2)playerTransform.position;
                // A new radius-7 circle is added only when the player stands outside all existing
                // circles, which limits how many circles accumulate.
                if (!fogOfWar.IsPointInsideCircle(playerPos))
                    fogOfWar.AddCircle(playerPos, 7f);
            }

            positionLabelX.text = Mathf.FloorToInt(playerTransform.position.x).ToString();
            positionLabelY.text = Mathf.FloorToInt(playerTransform.position.y).ToString();
        }

        /// <summary>
        /// Reveals a circle and returns true, or returns false when the point and all eight random
        /// retries already lie inside revealed area. Each retry offsets both axes by a random
        /// amount in [0, 2), so it only moves up and right.
        /// </summary>
        public bool TryAddFogOfWarCircle(Vector2 circlePosition, float radius)
        {
            if (!fogOfWar.IsPointInsideCircle(circlePosition))
            {
                fogOfWar.AddCircle(circlePosition, radius);
                return true;
            }
            else
            {
                //Try finding a postion close do this circle position
                for (int i = 0; i < 8; ++i)
                {
                    Vector2 newPosition = circlePosition +
                        new Vector2(UnityEngine.Random.value * 2, UnityEngine.Random.value * 2);
                    if (!fogOfWar.IsPointInsideCircle(newPosition))
                    {
                        fogOfWar.AddCircle(newPosition, radius);
                        return true;
                    }
                }
                return false;
            }
        }

        private void OnRender(ScriptableRenderContext context, Camera camera)
        {
            if (ReadyToRenderMap)
            {
                // The player position is captured only here, so the map shows where the player was
                // when the pass began, even though the pass spans three camera renders.
                if (mapGenerationState == MapGenerationState.Idle)
                {
                    currentBatch = 0;
                    currentGridIndex = 0;

                    //Setup grid generator data
                    BlockPosition playerBlockPos = new BlockPosition(playerTransform.position);
                    BlockPosition mapBottomLeftBlock = playerBlockPos;
                    // Puts the player at pixel (24, 24), the centre of the map.
                    mapBottomLeftBlock -= new BlockPosition(MINIMAP_WIDTH / 2, MINIMAP_HEIGHT / 2);
                    ggd.escapePodBlockPos = new BlockPosition(escapePodTransform.position);
                    ggd.mapBottomLeftBlock = mapBottomLeftBlock;
                    ggd.playerBlockPos = playerBlockPos;

                    cmd.Clear();
                    cmd.SetProjectionMatrix(projectionMatrix);
                    cmd.SetRenderTarget(rt);
                    // Cells that GetMinimapColor leaves black, such as unrevealed ones, keep this
                    // clear colour.
                    cmd.ClearRenderTarget(false, true, Color.black);
                    mapGenerationState = MapGenerationState.Rendering;
                }

                if (mapGenerationState == MapGenerationState.Rendering)
                {
                    int gridIndex = currentGridIndex;

                    //Generate one batch of the grid in this frame
                    int batchEnd = INSTANCING_BUFFER_SIZE;
                    bool lastBatch = false;
                    // Batch 2 is the third; 2 × 1020 = 2040 cells are already done, so 2304 − 2040
                    // = 264 remain.
                    if (currentBatch == 2)
                    {
                        lastBatch = true;
                    }

                    if (lastBatch)
                    {
                        batchEnd = 264;
                    }


                    for (int i = 0; i < batchEnd; ++i)
                    {
                        int remainder;
                        // Row-major order: for example, index 1030 gives y = 21 and x = 22.
                        int y = Math.DivRem(gridIndex, MINIMAP_WIDTH, out remainder);
                        int x = remainder;

                        Color color = GetMinimapColor(x, y);

                        matrices[i].m03 = x; //Translation Matrix x
                        matrices[i].m13 = y; //Translation Matrix y
                        colors[i].x = color.r;
                        colors[i].y = color.g;
                        colors[i].z = color.b;
                        colors[i].w = color.a;

                        gridIndex++;
                    }

                    //Give the render commands
                    mpb.Clear();
                    // The whole colours array is sent, but only the first batchEnd entries belong
                    // to this batch.
                    mpb.SetVectorArray(colorShaderPropertyID, colors);
                    // Drawing is only recorded here; nothing reaches the texture until the buffer
                    // is executed in the ReadyToRender step.
                    cmd.DrawMeshInstanced(quad, 0, mapRenderingMaterial, 0, matrices, batchEnd, mpb);

                    currentGridIndex = gridIndex;
                    currentBatch++;

                    if (lastBatch)
                    {
                        mapGenerationState = MapGenerationState.ReadyToRender;
                    }
                }

                if (mapGenerationState == MapGenerationState.ReadyToRender)
                {
                    // Runs in the same callback as the last batch, so the texture updates once per
                    // full pass instead of showing partial maps.
                    context.ExecuteCommandBuffer(cmd);
                    mapGenerationState = MapGenerationState.Idle;
                }
            }
        }

        /// <summary>
        /// Checks are made in priority order: the player's cell is black, cells outside the level
        /// are dark grey, revealed cells show air or wall colour, and unrevealed cells stay black.
        /// Within 2.5 blocks of a spawned escape pod, revealed cells turn blue; the comparison uses
        /// squared distance against 6.25.
        /// </summary>
        Color GetMinimapColor(int x, int y)
        {
            BlockPosition pos = ggd.mapBottomLeftBlock + new BlockPosition(x, y);
            Color color = new Color(0, 0, 0);

            if (pos.Position == ggd.playerBlockPos.Position)
                color = new Color(0, 0, 0);
            else if (!levelGrid.IsBlockPositionInLevel(pos))
                color = new Color(0.25f, 0.25f, 0.25f);
            else if (fogOfWar.IsPointInsideCircle(pos))
            {
                color = levelGrid.GetBlockTile(pos).BlockState.IsAir
                    ? airBlockColor
                    : wallColor;

                //Color in the escape pod area
                if (escapePodArea.Spawned)
                {
                    color = MathUtil.SquareDistance(pos.Position, ggd.escapePodBlockPos.Position) < 2.5f * 2.5f
                        ? new Color(0.0f, 0.4f, 0.8f)
                        : color;
                }
            }

            return color;
        }

        /// <summary>
        /// Builds a unit square from (0, 0) to (1, 1) with its corner at the origin, so translating
        /// it by a cell's (x, y) covers that one pixel.
        /// </summary>
        private static Mesh QuadMesh()
        {
            Mesh quad = new Mesh();
            Vector3[] vertices = new Vector3[]
            {
                new Vector3(0, 0, 0),
                new Vector3(1, 0, 0),
                new Vector3(0, 1, 0),
                new Vector3(1, 1, 0)
            };

            int[] triangles = new int[]
            {
                0, 2, 1,
                2, 3, 1
            };

            Vector2[] uv = new Vector2[]
            {
                new Vector2(0, 0),
                new Vector2(1, 0),
                new Vector2(0, 1),
                new Vector2(1, 1)
            };

            quad.vertices = vertices;
            quad.triangles = triangles;
            quad.uv = uv;

            return quad;
        }

        private class GridGeneratorData
        {
            public BlockPosition mapBottomLeftBlock;
            public BlockPosition escapePodBlockPos;
            public BlockPosition playerBlockPos;
        }

        /// <summary>
        /// The states cycle Idle → Rendering (three times) → ReadyToRender → Idle.
        /// </summary>
        private enum MapGenerationState
        {
            Idle,
            Rendering,
            ReadyToRender
        }

    }
}
