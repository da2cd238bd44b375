/*
 * Two visual receivers that turn the current clip name and frame index into sprites.
 * BasicCharacterVisuals draws one renderer from a single layout. ClothingVisualController draws a
 * layered character. At Start it loads body, hair and beard layouts, plus hair and beard colour
 * materials, from the active profile's character description. After that, every update and every
 * frame or clip change looks up a sprite for each body and clothing renderer. SetClothingItem
 * swaps clothing items in, and they appear on the next redraw.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace BelowTheStone.Animation
{
    public class BasicCharacterVisuals : SpriteAnimationVisualReciever
    {
        [SerializeField] private SpriteAnimationLayout characterSpriteLayout;
        [SerializeField][HookRef] private SpriteRenderer spriteRenderer;

        private void OnValidate()
        {
            // Reapplies the serialized frame index when values change in the inspector, so the
            // shown sprite matches it.
            SetSpriteIndex(spriteIndex);
        }

        public override void SetSpriteIndex(int frameIndex)
        {
            base.SetSpriteIndex(frameIndex);
        }

        protected override void OnAnyUpdate()
        {
            // Without a layout the renderer keeps whatever sprite it already had.
            if (characterSpriteLayout != null)
            {
                spriteRenderer.sprite = characterSpriteLayout.GetSprite(clipName, spriteIndex);
            }
        }
    }

    [ExecuteAlways]
    public class ClothingVisualController : SpriteAnimationVisualReciever
    {
        [SerializeField] private SpriteAnimationLayout bodySpriteLayout;
        [SerializeField] private SpriteAnimationLayout hairSpriteLayout;
        [SerializeField] private SpriteAnimationLayout beardSpriteLayout;
        
        [SerializeField] private SpriteRenderer bodyRenderer;
        [SerializeField] private SpriteRenderer hairRenderer;
        [SerializeField] private SpriteRenderer hatRenderer;
        [SerializeField] private SpriteRenderer beardRenderer;
        [SerializeField] private SpriteRenderer handLeftRenderer;
        [SerializeField] private SpriteRenderer handRightRenderer;
        [SerializeField] private SpriteRenderer chestRenderer;
        [SerializeField] private SpriteRenderer legsRenderer;
        [SerializeField] private SpriteRenderer shoulderFrontRenderer;
        [SerializeField] private SpriteRenderer shoulderBackRenderer;
        
        [SerializeField] private ClothingItem headItem;
        [SerializeField] private ClothingItem chestItem;
        [SerializeField] private ClothingItem shoulderItem;
        [SerializeField] private ClothingItem legItem;
        [SerializeField] private ClothingItem handItem;

        private void Start()
        {
            // Without an active profile the serialized layouts and materials stay as set in the
            // inspector.
            if (ProfileManager.ActiveProfile != null)
            {
                bodySpriteLayout = Game.GameDefines.customizationLibrary.GetBody(ProfileManager.ActiveProfile.characterDescription.bodyIndex).animationLayout;
                hairSpriteLayout = Game.GameDefines.customizationLibrary.GetHair(ProfileManager.ActiveProfile.characterDescription.hairIndex).animationLayout;
                beardSpriteLayout = Game.GameDefines.customizationLibrary.GetBeard(ProfileManager.ActiveProfile.characterDescription.beardIndex).animationLayout;

                string hairColor = ProfileManager.ActiveProfile.characterDescription.hairColorId;
                string beardColor = ProfileManager.ActiveProfile.characterDescription.beardColorId;
                
                var hairColorDef = Game.GameDefines.customizationLibrary.GetColor(hairColor);
                var beardColorDef = Game.GameDefines.customizationLibrary.GetColor(beardColor);

                // A colour id with no definition leaves the renderer's current material in place.
                if (hairColorDef != null)
                {
                    hairRenderer.material = hairColorDef.materialSprite;
                }

                if (beardColorDef != null)
                {
                    beardRenderer.material = beardColorDef.materialSprite;
                }
            }
        }

        private void Update()
        {
            // Redraws every frame, and in edit mode too because of ExecuteAlways, so clothing
            // changes show without waiting for a new frame or clip.
            UpdateCharacterSprites();
        }

        private void OnValidate()
        {
            SetSpriteIndex(spriteIndex);
        }

        public override void SetSpriteIndex(int frameIndex)
        {
            base.SetSpriteIndex(frameIndex);
        }

        protected override void OnAnyUpdate()
        {
            UpdateCharacterSprites();
        }

        /// <summary>
        /// Pairs a body part with a renderer controller; the constructor leaves the renderer
        /// controller null.
        /// </summary>
        [Serializable]
        private struct ClothingLayer
        {
            public ClothingBodyPart bodyPart;
            public SpriteRendererController sprRenderLayer;

            public ClothingLayer(ClothingBodyPart bodyPart)
            {
                this.bodyPart = bodyPart;
                sprRenderLayer = null;
            }
        }

        private void UpdateCharacterSprites()
        {
            // A missing layout or item blanks its renderer, unlike BasicCharacterVisuals, which
            // keeps the old sprite.
            bodyRenderer.sprite = bodySpriteLayout?.GetSprite(clipName, spriteIndex) ?? null as Sprite;
            hairRenderer.sprite = hairSpriteLayout?.GetSprite(clipName, spriteIndex) ?? null as Sprite;
            beardRenderer.sprite = beardSpriteLayout?.GetSprite(clipName, spriteIndex) ?? null as Sprite;
            
            hatRenderer.sprite = headItem?.ClothingSprites?.GetSprite(clipName, spriteIndex) ?? null as Sprite;

            chestRenderer.sprite = chestItem?.ClothingSprites?.GetSprite(clipName, spriteIndex) ?? null as Sprite;
            legsRenderer.sprite = legItem?.ClothingSprites?.GetSprite(clipName, spriteIndex) ?? null as Sprite;
            shoulderFrontRenderer.sprite = shoulderItem?.ClothingSprites?.GetSprite(clipName, spriteIndex) ?? null as Sprite;
            // Shoulder items supply two sprite sets: the main set for the front renderer and the
            // alternate set for the back renderer.
            shoulderBackRenderer.sprite = shoulderItem?.ClothingSpritesAlt?.GetSprite(clipName, spriteIndex) ?? null as Sprite;
            
            // Hands ignore the current clip and frame: the left hand always uses idle frame 1 and
            // the right hand idle frame 0.
            handLeftRenderer.sprite = handItem ? handItem.ClothingSprites.GetSprite("idle", 1)  : null;
            handRightRenderer.sprite = handItem ? handItem.ClothingSprites.GetSprite("idle", 0) : null;

            // Hair shows unless the worn head item sets HideHair.
            hairRenderer.enabled = headItem != null ? !headItem.HideHair : true;
        }

        public void SetClothingItem(ClothingBodyPart bodyPart, ClothingItem clothingItem)
        {
            // Body parts not listed change no slot. The new item is drawn on the next Update or on
            // the next frame or clip change, not immediately.
            switch (bodyPart)
            {
                case ClothingBodyPart.Head:
                    headItem = clothingItem;
                    break;
                case ClothingBodyPart.Shoulder:
                    shoulderItem = clothingItem;
                    break;
                case ClothingBodyPart.Chest:
                    chestItem = clothingItem;
                    break;
                case ClothingBodyPart.Leg:
                    legItem = clothingItem;
                    break;
                case ClothingBodyPart.Glove:
                    handItem = clothingItem;
                    break;
            }
        }
    }
}
