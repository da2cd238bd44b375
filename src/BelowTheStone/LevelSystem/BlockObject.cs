/*
 * Displays one level tile together with its extras. LoadBlockData must be called before
 * UpdateBlock. UpdateBlock reads the stored tile data to add or remove ore sparkles and
 * special-ore objects, switch the collider, and refresh the wall and ore textures. The wall is
 * drawn through one reused MaterialPropertyBlock that carries _MainTex, _OreTex and _CrackFrame.
 * Crack frames come from damage relative to hardness, and the floor sprite is picked from noise
 * plus random draws.
 */
using System;
using System.Collections;
using BelowTheStone.Tiles;
using Unity.Mathematics;
using UnityEngine;

namespace BelowTheStone.LevelSystem {
    public class BlockObject : MonoBehaviour {
        public event Action OnBlockUpdated;

        [Range(0, 46)]
        [SerializeField] int tileIndex = 31;
        /// <summary>
        /// -1 means no crack is drawn. GetCrackIndex returns it when damage is below a tenth of
        /// hardness.
        /// </summary>
        [Range(-1,9)]
        [SerializeField] int crackFrame = -1;

        [SerializeField] int physicsParticlesCount = 4;

        [SerializeField] BlockType blockType;
        [SerializeField] OreType oreType;

        [SerializeField] Sprite floorSprite;
        [SerializeField] FloorTileType floorTileType;

        [Header("Special Properties")]
        [SerializeField] GameObject oreSparklePrefab;
        [SerializeField] GameObject breakParticlesPrefab;
        [SerializeField] GameObject physicsParticlePrefab;

        public Material defaultFloorMaterial;

        [Header("Reference Hooks")]
        [SerializeField] SpriteRenderer sprRendWall;
        [SerializeField] SpriteRenderer sprRendFloor;
        [SerializeField] FloorTileVisuals floorTileVisuals;

        BlockTileData loadedBlockData;
        BlockPosition blockPosition;

        GameObject oreSparkleInstance;
        SpecialOreLogic specialOrePrefabInstance;
        OreType specialOreType;

        BlockObjectCollider blockColl;
        MaterialPropertyBlock matProp;

        public const int TOTAL_CRACK_FRAMES = 10;

        Coroutine crackAnimation;

        public SpriteRenderer WallSpriteRenderer { get { return sprRendWall; } }
        public SpriteRenderer FloorSpriteRenderer { get { return sprRendFloor; } }

        public FloorTileVisuals FloorTileVisuals { get { return floorTileVisuals; } }

        public BlockObjectCollider BlockCollider { get { return blockColl; } }

        public BlockPosition BlockPosition { get { return blockPosition; } set { blockPosition = value; } }
        public BlockType RenderedBlock { get { return blockType; } set { blockType = value; } }
        public FloorTileType RenderedFloorTile { get { return floorTileType; } set {floorTileType = value; } }
        public OreType RenderedOre { get { return oreType; } set {oreType = value; } }

        void Awake() {
            blockColl = GetComponentInChildren<BlockObjectCollider>();
            // The null check lets Awake run again from OnValidate and keep the same property
            // block.
            if(matProp == null)
                matProp = new MaterialPropertyBlock();

            // Air blocks skip texture and sprite setup, but the property block is still assigned
            // below.
            if(!BlockType.IsAir(blockType)) {
                matProp.SetTexture("_MainTex", blockType.WallTexture);
                matProp.SetTexture("_OreTex", oreType?.WallSprite.texture ?? Texture2D.blackTexture);
                matProp.SetFloat("_CrackFrame", crackFrame);

                sprRendWall.sprite = blockType?.GetWallSprite(tileIndex);
            }

            sprRendWall.SetPropertyBlock(matProp);
        }

        void OnValidate() {
            // Runs Awake again so inspector edits show in the editor. Any exception from the floor
            // sprite call is ignored.
            Awake();
            try {
                floorTileVisuals.SetFloorSprite(floorTileType?.MainFloorSprite);
            }
            catch(Exception) {

            }
        }

        public void LoadBlockData(BlockTileData blockTileData, BlockPosition blockPosition) {
            loadedBlockData = blockTileData;
            this.blockPosition = blockPosition;
        }

        public void UpdateBlock() {
            if(oreSparkleInstance && loadedBlockData.BlockState.NoOre)
                Destroy(oreSparkleInstance);

            // When the tile has ore and no sparkle exists, each call has a 20% chance to spawn
            // one.
            if(!oreSparkleInstance && !loadedBlockData.BlockState.NoOre && UnityEngine.Random.value <= 0.2f) {
                oreSparkleInstance = Instantiate(oreSparklePrefab, transform.position, Quaternion.identity);
            }

            // A special-ore object whose ore type no longer matches the tile is destroyed, so the
            // block below can create one for the new ore.
            if(specialOrePrefabInstance && specialOreType != loadedBlockData.BlockState.OreData) {
                Destroy(specialOrePrefabInstance.gameObject);
                specialOrePrefabInstance = null;
                specialOreType = null;
            }

            // The pattern match rejects a null prefab. The extra bool test uses Unity's object
            // check to reject a destroyed one.
            if(!specialOrePrefabInstance && loadedBlockData.BlockState.OreData?.SpecialLogicPrefab is GameObject prefab && prefab) {
                specialOreType = loadedBlockData.BlockState.OreData;
                GameObject instance = Instantiate(prefab, transform.position, Quaternion.identity);
                specialOrePrefabInstance = instance.GetComponent<SpecialOreLogic>();
                if(specialOrePrefabInstance == null) {
                    Debug.LogError("Suppled a prefab that doesn't have SpecialOreLogic");
                }
                specialOrePrefabInstance.RegisterLogic(this, blockPosition);
            }

            blockColl.EnableCollider(!loadedBlockData.BlockState.IsAir);
            UpdateBlockVisuals(loadedBlockData.BlockState.BlockData);
            UpdateOreVisuals(loadedBlockData.BlockState.OreData);

            // Raised after all visuals are refreshed, so listeners see the final state.
            OnBlockUpdated?.Invoke();
        }

        public void UnloadBlock() {
            if(oreSparkleInstance) {
                Destroy(oreSparkleInstance);
            }
            if(specialOrePrefabInstance) {
                Destroy(specialOrePrefabInstance.gameObject);
            }
        }

        public void UpdateBlockVisuals(BlockType blockType) {
            this.blockType = blockType;

            bool isAirBlock = BlockType.IsAir(blockType);

            // A null type that IsAir treats as air is stored as the AIR block from the database.
            if(blockType == null && isAirBlock)
                this.blockType = Databases.Blocks.AIR;

            SetBlockVisible(!isAirBlock);

            if(!isAirBlock) {
                // Reads the renderer's current values first, so the ore texture and crack frame
                // are kept when only _MainTex changes.
                sprRendWall.GetPropertyBlock(matProp);

                matProp.SetTexture("_MainTex", blockType.WallTexture);
                sprRendWall.SetPropertyBlock(matProp);

                WallSpriteRenderer.sprite = blockType.GetWallSprite(tileIndex);
            }
        }

        public void UpdateFloor(FloorTileType floorTileType, FloorTileType waterTileType) {
            UpdateFloor(floorTileType);

            bool noWater = waterTileType == null;
            floorTileVisuals.SetSolidFloor(noWater);
        }

        public void UpdateFloor(FloorTileType floorTileType) {
            this.floorTileType = floorTileType;

            Sprite fg = floorTileType?.MainFloorSprite;
            var newSprite = fg;

            if(floorTileType && floorTileType.TotalAlternateSprites > 0) {
                int totalAltSprites = floorTileType.TotalAlternateSprites;
                // scale blockPos to smaller value for better noise generation
                float noise = (float)Noise.Simplex.Noise2D(blockPosition.x / 6f, blockPosition.y / 6f);
                // Example: a noise value of 0.4096 becomes 0.8 after the fourth root and 0.6 after
                // remapping 0.5..1 to 0..1, so the high-chance branch runs. A value of 0.0625
                // becomes 0.5 and then 0, so the very-low branch runs.
                noise = math.pow(noise, 0.25f);
                noise = math.max(math.remap(0.5f, 1f, 0f, 1f, noise), 0f);

                // High Alternate Selection Chance
                if(noise > 0.1f) {
                    // Set base alt index using noise between 0 and 1 (0 being unselectable)
                    int altIndex = Mathf.FloorToInt((float)Noise.Simplex.noise2.Evaluate(blockPosition.x / 6f, blockPosition.y / 6f) * totalAltSprites);

                    // Can select non-alt sprite
                    int randomRemovalChance = 0;
                    // Integer Random.Range excludes its upper bound. Fewer than three alternates
                    // therefore subtract 0 or 1, and more subtract 0, 1 or 2.
                    if(totalAltSprites < 3)
                        randomRemovalChance = 2;
                    else
                        randomRemovalChance = 3;

                    // Non-alt sprite selected if removal is more than 0
                    // So the chance for a non-alt sprite will change based on totalAltSprites value
                    altIndex -= UnityEngine.Random.Range(0, randomRemovalChance);

                    // Example with 4 alternates and noise2 at 0.3: the base index is 1.
                    // Subtracting 2 gives -1 and the main sprite; subtracting 0 gives alternate 1.
                    if(altIndex < 0)
                        newSprite = fg;
                    else {
                        // Clamping keeps an index equal to totalAltSprites inside the list.
                        altIndex = math.min(altIndex, totalAltSprites - 1);
                        newSprite = floorTileType.GetAlternateFloorSprite(altIndex);
                    }
                }
                // Low Alternate Selection Chance
                else if(noise > 0f) {
                    if(UnityEngine.Random.value < 0.5f) {
                        newSprite = floorTileType.GetAlternateFloorSprite(UnityEngine.Random.Range(0, totalAltSprites));
                    }
                }
                // Very Low Alternate Selection Chance
                else {
                    // Only a 5% chance here. Because of the random draws, calling UpdateFloor
                    // again at the same position can pick a different sprite.
                    if(UnityEngine.Random.value < 0.05f) {
                        newSprite = floorTileType.GetAlternateFloorSprite(UnityEngine.Random.Range(0, totalAltSprites));
                    }
                }
            }

            floorTileVisuals.SetFloorSprite(newSprite);
        }

        public void SetTileIndex(int tileIndex) {
            // Uses the same 0 to 46 range as the Range attribute on tileIndex. Values outside it
            // throw before anything changes.
            if(tileIndex < 0 || tileIndex > 46) {
                throw new ArgumentOutOfRangeException($"Trying to set tileIndex outside range on BlockObject: {tileIndex}");
            }
            this.tileIndex = tileIndex;
            WallSpriteRenderer.sprite = blockType.GetWallSprite(tileIndex);
        }

        public void SetCrackBasedOnDamage(float damage) {
            SetCrackIndex(GetCrackIndex(damage));
        }

        int GetCrackIndex(float damage) {
            // Example: hardness 8 and damage 3 give Floor(3 / 8 * 10) = 3. Damage under 0.8 gives
            // 0, which is returned as -1, meaning no crack.
            int index = Mathf.FloorToInt((damage / blockType.Hardness) * TOTAL_CRACK_FRAMES);
            if(index == 0)
                return -1;
            else
                return index;
        }

        public void SetCrackIndex(int crackFrame) {
            this.crackFrame = crackFrame;
            matProp.SetFloat("_CrackFrame", crackFrame);
            sprRendWall.SetPropertyBlock(matProp);
        }

        IEnumerator CrackAnimation(float blockDamage) {
            float animTimer = 0.2f;
            int oldCrackIndex = crackFrame;
            int newCrackIndex = GetCrackIndex(blockDamage);
            while(animTimer > 0f) {
                // Ease-out curve. With elapsed time e = 0.2 - animTimer, t = 1 - (e / 0.2 - 1)^2,
                // so t rises fast at first and reaches 0.75 halfway through.
                float t = (float)(-Math.Pow((0.2f - animTimer) / 0.2f - 1, 2) + 1);
                // Rounds up. Example going from -1 to 5 at t = 0.75: Lerp gives 3.5, which is
                // shown as frame 4.
                int frame = Mathf.CeilToInt(Mathf.Lerp(oldCrackIndex, newCrackIndex, t));

                SetCrackIndex(frame);
                animTimer -= Time.deltaTime;
                yield return null;
            }
            // The loop can end before t reaches 1, so the target frame is set explicitly.
            SetCrackIndex(newCrackIndex);
        }

        public void SetAndAnimateCrack(float blockDamage) {
            // Stopping the running animation keeps two coroutines from writing frames at once. The
            // new one starts from whichever frame is current.
            if(crackAnimation != null)
                StopCoroutine(crackAnimation);
            crackAnimation = StartCoroutine(CrackAnimation(blockDamage));
        }

        void SetBlockVisible(bool visible) {
            WallSpriteRenderer.enabled = visible;
        }

        void UpdateOreVisuals(OreType ore) {
            oreType = ore;
            matProp.SetTexture("_OreTex", oreType?.WallSprite.texture ?? Texture2D.blackTexture);
            sprRendWall.SetPropertyBlock(matProp);
        }

        public void HitBlockObject() {
            specialOrePrefabInstance?.HitOre();
        }

        public void DetachSpecialOreLogic() {
            // Drops the reference without destroying the object, so UnloadBlock and UpdateBlock no
            // longer destroy it. UpdateBlock spawns a fresh one if the tile still has a special
            // ore.
            if(specialOrePrefabInstance != null) {
                specialOrePrefabInstance = null;
            }
        }

        public void SpawnBreakParticles() {
            // Particles appear 0.5 right and 0.4 up from the object's position, and every spawned
            // object is destroyed after 2 seconds.
            Destroy(Instantiate(breakParticlesPrefab, transform.position + new Vector3(0.5f, 0.4f, 0f), Quaternion.identity), 2f);
            SoundPlayer.PlaySoundEffectAtPoint(SoundPlayer.SoundBank.wallBreak, transform.position);

            for(int i = 0; i < physicsParticlesCount; i++) {
                // Each physics particle gets a random horizontal offset of up to 0.2 in either
                // direction.
                Vector3 spawn = transform.position + new Vector3(0.5f + UnityEngine.Random.Range(-0.2f, 0.2f), 0.4f, 0f);
                Destroy(Instantiate(physicsParticlePrefab, spawn, Quaternion.identity), 2f);
            }
        }

        public Vector2[] GetExposedFaces() {
            return TileUtil.GetExposedFaces(tileIndex);
        }
    }
}
