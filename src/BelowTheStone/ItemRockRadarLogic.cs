/*
 * Drives a scanning tool that, when the holder stands next to open space and aims at a nearby
 * wall, probes through the rock along the aim for the next air tile and reports its depth.
 * BasicItemLogic calls CheckItemUse first, and OnUseItem relies on the scan direction and hit that
 * check stored. A found cavern also reveals a circle of radius 8 on the minimap.
 */
using BelowTheStone.LevelSystem;
using UnityEngine;

namespace BelowTheStone
{
    public class ItemRockRadarLogic : MonoBehaviour
    {
        [SerializeField] private SoundEffectGroup radarFailSound;
        [SerializeField] private SoundEffectGroup radarSucceedSound;

        private BasicItemLogic itemLogic;

        private Vector2 lastScanDirection;
        private RaycastHit2D lastSuccessfulScanHit;

        private void Awake()
        {
            itemLogic = GetComponent<BasicItemLogic>();
            itemLogic.RegisterCanUseItemHook(CheckItemUse);
            itemLogic.RegisterUseItemHook(OnUseItem);
        }

        private bool CheckItemUse(BasicItemLogic logic)
        {
            LevelGrid lvl = LevelManager.CurrentLevel.levelGrid;

            GameObject player = itemLogic.ItemBaseScript.GetHolderRoot();

            BlockPosition playerBlockPos = new BlockPosition((Vector2)player.ObjectPosition());

            bool foundScanTarget = false;

            // Each flag is true when that neighbouring tile exists and is air; at least one must
            // hold before the ray is cast.
            bool aboveIsAir = IsBlockWall(lvl, playerBlockPos.Above);
            bool belowIsAir = IsBlockWall(lvl, playerBlockPos.Below);
            bool leftIsAir = IsBlockWall(lvl, playerBlockPos.Left);
            bool rightIsAir = IsBlockWall(lvl, playerBlockPos.Right);

            if (aboveIsAir || belowIsAir || leftIsAir || rightIsAir)
            {
                Vector2 scanDirection = itemLogic.ItemBaseScript.AimDirection;
                lastScanDirection = scanDirection;
                RaycastHit2D scanResult = PhysUtil.RaycastIgnoreSelf((Vector2)player.ObjectPosition(), scanDirection, player, PhysUtil.levelColliderFilter);

                // The ray must hit level geometry less than 2 units away, so the holder has to aim
                // at a close wall.
                if ((bool) scanResult && scanResult.distance < 2)
                {
                    lastSuccessfulScanHit = scanResult;
                    foundScanTarget = true;
                }
            }

            if (!foundScanTarget)
            {
                itemLogic.SoundEffectPlayer.PlaySoundEffect(radarFailSound);
                UI_ShortTextPresenter.DisplayText("Stand near wall, and aim at it!");
            }

            return foundScanTarget;
        }

        private bool OnUseItem()
        {
            LevelGrid lvl = LevelManager.CurrentLevel.levelGrid;

            // Probing starts one scan step past the wall surface and advances one step per
            // iteration, at most 100 times; tiles outside the grid count as not air.
            Vector2 succScanPoint = lastSuccessfulScanHit.point + lastScanDirection;

            int iters = 100;
            bool searchingForAir = true;
            while (searchingForAir && iters > 0)
            {
                BlockTileData dat = lvl.TryGetBlockTile(new BlockPosition(succScanPoint), out bool success);

                if (success && dat.BlockState.IsAir)
                {
                    searchingForAir = false;
                    break;
                }

                succScanPoint += lastScanDirection;
                iters--;
            }

            itemLogic.SoundEffectPlayer.PlaySoundEffect(radarSucceedSound);

            CameraShake.Shake(0.2f, 20, 0.25f, CameraShake.ShakeInfo.Easing.sustained);

            if (!searchingForAir)
            {
                Vector2 finalPos = succScanPoint + lastScanDirection;
                // Depth runs from the wall surface to one step past the air tile, truncated.
                // Example: with a unit direction and air at the first probe, finalPos lies two
                // units from the hit and the text reads 2.
                int actualDepth = (int)(Vector2.Distance(lastSuccessfulScanHit.point, finalPos));
                UI_ShortTextPresenter.DisplayText($"Found cavern {actualDepth} blocks deep!");
                LevelMinimap.Current.TryAddFogOfWarCircle(finalPos, 8);
            }
            else
            {
                UI_ShortTextPresenter.DisplayText("Reached Limit! No cavern found for 100 blocks.");
            }
            return true;
        }

        private bool IsBlockWall(LevelGrid lvl, BlockPosition blockPosition)
        {
            BlockTileData blockTileData = lvl.TryGetBlockTile(blockPosition, out bool success);
            return success && blockTileData.BlockState.IsAir;
        }
    }
}
