/*
 * Installs a small customization library, with two options each for hair, beard, body and hair
 * colour, and checks it in two places. Hair-colour buttons show their colour, mark the chosen one,
 * and report a choice only once. A ClothingVisualController then draws the active profile's looks
 * and any clothes on its renderers. Parts and clothes get three-frame layouts named after their
 * IDs, and the assertions read the sprite and material names that result. The library must be
 * assigned to Defines before Scene builds the kingdom.
 */
using System.Collections.Generic;
using BelowTheStone.Animation;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace BelowTheStone.Tests
{
    public class CharacterLooksTests : SocialTest
    {
        /// <summary>
        /// The layout uses the part's ID, so sprite names such as "stout 2" show which part was
        /// applied.
        /// </summary>
        private static CustomizationPart Part(string id) => Asset<CustomizationPart>(p => { p.ID = id; p.animationLayout = Layout(id, 3); });

        /// <summary>
        /// Both materials are named after the colour; renderers that use sprites must end up with
        /// the one ending in " sprite".
        /// </summary>
        private static CustomizationLibrary.ColorDefinition Colour(string id, Color preview) =>
            new CustomizationLibrary.ColorDefinition { ID = id, DisplayName = id, material = new Material((Shader)null) { name = id }, materialSprite = new Material((Shader)null) { name = id + " sprite" }, previewColor = preview };

        private static ClothingItem Clothing(string id, ClothingBodyPart part, bool hideHair) =>
            Element<ClothingItem>("Item", id, c =>
            {
                Set(c, "bodyPart", part);
                Set(c, "clothingSprites", Layout(id, 3));
                Set(c, "hideHair", hideHair);
            });

        /// <summary>
        /// Reads a renderer from a private controller field by reflection.
        /// </summary>
        private static SpriteRenderer R(ClothingVisualController c, string field) => (SpriteRenderer)Get(c, field);

        [Fact]
        public void ChosenLooksColoursAndClothesShowOnTheCharacter()
        {
            Boot();
            var library = ScriptableObject.CreateInstance<CustomizationLibrary>();
            library.hair = new List<CustomizationPart> { Part("bald"), Part("braids") };
            library.beard = new List<CustomizationPart> { Part("short beard"), Part("long beard") };
            library.body = new List<CustomizationPart> { Part("slim"), Part("stout") };
            library.hairColor = new List<CustomizationLibrary.ColorDefinition> { Colour("black", Color.black), Colour("red", Color.red) };
            Defines.customizationLibrary = library;
            Scene(GameState.Type.kingdom);
            EngineHost.Step();

            // a colour button per library colour; clicking one chooses it once
            int chosen = -1;
            var buttons = new ColorButton[2];
            for (int i = 0; i < 2; i++)
            {
                // Copies the loop variable, because C# for loops share one variable across
                // iterations; each closure must report its own index.
                int index = i;
                buttons[i] = Obj<ColorButton>("Colour " + i, null, b => { Set(b, "border", Img("Border", b.transform)); Set(b, "color", Img("Colour", b.transform)); });
                buttons[i].Setup(library.hairColor[i], () => chosen = index);
            }
            EngineHost.Step();
            // The colour image takes the definition's preview colour.
            Assert.Equal(Color.red, ((Image)Get(buttons[1], "color")).color);
            HostInput.PointerClick(buttons[1].gameObject);
            Assert.Equal(1, chosen);
            // Clicking marks the clicked button's border white and sets the other button's border
            // to black.
            Assert.Equal(Color.white, ((Image)Get(buttons[1], "border")).color);
            Assert.Equal(Color.black, ((Image)Get(buttons[0], "border")).color);
            chosen = -1;
            HostInput.PointerClick(buttons[1].gameObject);
            // A second click on the already chosen button does not call the callback again.
            Assert.Equal(-1, chosen);

            // the profile's looks (braids, long beard, stout body, red) on the character's sprites
            var profile = new PlayerProfile();
            ProfileManager.SetActiveProfile(profile);
            // Index 1 in each list picks braids, long beard, stout and red.
            profile.SetCharacterVisuals(1, 1, 1, 1);
            ClothingVisualController character = Obj<ClothingVisualController>("Character", null, c =>
            {
                // All ten renderer fields are filled by reflection before the controller starts.
                foreach (string r in new[] { "bodyRenderer", "hairRenderer", "hatRenderer", "beardRenderer", "handLeftRenderer", "handRightRenderer", "chestRenderer", "legsRenderer", "shoulderFrontRenderer", "shoulderBackRenderer" })
                {
                    Set(c, r, Obj<SpriteRenderer>(r, c.transform));
                }
            });
            EngineHost.Step();
            character.SetClip("idle");
            // With sprite index 2, each part shows frame 2 of its layout, as the names below show.
            character.SetSpriteIndex(2);
            Assert.Equal("stout 2", R(character, "bodyRenderer").sprite.name);
            Assert.Equal("braids 2", R(character, "hairRenderer").sprite.name);
            Assert.Equal("long beard 2", R(character, "beardRenderer").sprite.name);
            Assert.Equal("red sprite", R(character, "hairRenderer").material.name);
            Assert.Equal("red sprite", R(character, "beardRenderer").material.name);
            // With no hat equipped, the hat renderer has no sprite.
            Assert.Null(R(character, "hatRenderer").sprite);

            // clothes: a helmet that hides the hair, gloves on both hands
            character.SetClothingItem(ClothingBodyPart.Head, Clothing("helmet", ClothingBodyPart.Head, true));
            character.SetClothingItem(ClothingBodyPart.Glove, Clothing("gloves", ClothingBodyPart.Glove, false));
            EngineHost.Step();
            Assert.Equal("helmet 2", R(character, "hatRenderer").sprite.name);
            // The helmet's hideHair flag turns the hair renderer off.
            Assert.False(R(character, "hairRenderer").enabled);
            Assert.Equal("gloves 1", R(character, "handLeftRenderer").sprite.name);
            // The two hands take different frames of the glove layout at the same sprite index:
            // frame 1 for the left hand and frame 0 for the right.
            Assert.Equal("gloves 0", R(character, "handRightRenderer").sprite.name);
        }
    }
}
