// An item worn in an armour slot: the body part it covers, the damage it absorbs and the sprites drawn over the character.
using BelowTheStone.Animation;
using UnityEngine;

public enum ClothingBodyPart
{
    Head,
    Shoulder,
    Chest,
    Glove,
    Leg
}

public class ClothingItem : ItemType
{
    [Header("Clothing Properties")]
    [SerializeField]
    private ClothingBodyPart bodyPart;
    [SerializeField]
    private int damageResistence;
    [SerializeField]
    private SpriteAnimationLayout clothingSprites;
    [SerializeField]
    private SpriteAnimationLayout clothingSpritesAlt;
    [SerializeField]
    private bool hideHair;

    public ClothingBodyPart BodyPart => bodyPart;
    public int DamageResistence => damageResistence;
    public SpriteAnimationLayout ClothingSprites => clothingSprites;
    public SpriteAnimationLayout ClothingSpritesAlt => clothingSpritesAlt;
    public bool HideHair => hideHair;
}
