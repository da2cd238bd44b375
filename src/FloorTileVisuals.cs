/*
 * Drives a floor tile's shader through a MaterialPropertyBlock: it supplies the floor texture, its
 * emission mask and the sprite's texture offset, plus an edge texture chosen by tile ID from a
 * shared sprite list. It also shows a water sprite when the tile is not solid. The setters store
 * their value and rebuild the block through UpdateFloorVisuals, which OnValidate also runs in the
 * editor.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

[ExecuteAlways]
public class FloorTileVisuals : MonoBehaviour {
    
    [SerializeField]
    Sprite floorSprite;
    [SerializeField]
    Sprite floorEdgeSprite;

    [SerializeField]
    int tileID;

    SpriteRenderer sprRend;

    [SerializeField] SpriteRenderer waterSpriteRenderer;

    MaterialPropertyBlock matProp;

    static SpriteList edgeTileSprites, waterTileSprites;

    bool isSolid = true;

    void Awake() {
        matProp = new MaterialPropertyBlock();
        sprRend = GetComponent<SpriteRenderer>();

        // Both sprite lists are static, loaded synchronously on the first Awake and then shared by
        // every tile.
        if (edgeTileSprites == null) {
            edgeTileSprites = Addressables.LoadAssetAsync<SpriteList>("DefaultFloorEdgeTile").WaitForCompletion();
            waterTileSprites = Addressables.LoadAssetAsync<SpriteList>("DefaultWaterTile").WaitForCompletion();
        }

        SetSolidFloor(true);
    }

    void OnValidate() {
        // OnValidate can run in the editor before Awake, so initialisation is forced here before
        // the block is used.
        if (matProp == null) {
            Awake();
        }

        SetTileID(tileID);
        UpdateFloorVisuals();
    }

    public void SetSolidFloor(bool isSolid) {
        this.isSolid = isSolid;
        waterSpriteRenderer.enabled = !isSolid;
    }

    public void SetFloorSprite(Sprite floorSprite) {
        this.floorSprite = floorSprite;
        UpdateFloorVisuals();
    }
        
    public void SetTileID(int tileID) {
        this.tileID = tileID;
        floorEdgeSprite = edgeTileSprites[tileID];
        waterSpriteRenderer.sprite = waterTileSprites[tileID];
        UpdateFloorVisuals();
    }

    public void UpdateFloorVisuals() {
        if (floorEdgeSprite) {
            // A solid floor uses entry 9 of the edge list in place of the tile's own edge sprite.
            Sprite edgeSprite = isSolid ? edgeTileSprites[9] : floorEdgeSprite;
            Vector4 edgeSpriteCoordinate = ProduceSpriteCoordinate(edgeSprite);
            matProp.SetVector(spriteCoordID, edgeSpriteCoordinate);
            matProp.SetTexture(floorEdgeTextureID, edgeSprite.texture);
        }

        UpdateFloorSprite();
        sprRend.SetPropertyBlock(matProp);
    }

    void UpdateFloorSprite() {
        
        // Without a sprite, the texture already on the shared material is written back into the
        // block.
        Texture texture = floorSprite ? floorSprite.texture : sprRend.sharedMaterial.GetTexture(floorTexureID);

        if (floorSprite) {
            if(SpriteUtil.GetSecondaryTexture(floorSprite) is Texture2D tex) {
                matProp.SetTexture("_EmissionMask", tex);
            }
            matProp.SetVector(floorSpriteCoordID, ProduceSpriteCoordinate(floorSprite));
        }
        
        matProp.SetTexture(floorTexureID, texture);
    }

    Vector4 ProduceSpriteCoordinate(Sprite sprite) {
        // Gives the rect's lower-left corner as a fraction of the texture size, e.g. xMin 64 in a
        // 256-wide texture gives 0.25; z and w stay zero.
        float left = sprite.rect.xMin / sprite.texture.width;
        float bottom = sprite.rect.yMin / sprite.texture.height;
        float right = 0;
        float up = 0;


        Vector4 spriteCoordinate = new Vector4(left, bottom, right, up);
        return spriteCoordinate;
    }
    static int floorTexureID = Shader.PropertyToID("_FloorTexture");
    static int floorSpriteCoordID = Shader.PropertyToID("_FloorTileSpriteCoord");
    static int floorEdgeTextureID = Shader.PropertyToID("_EdgeTexture");
    static int spriteCoordID = Shader.PropertyToID("_SpriteCoord");
}
