/*
 * Drives the character creation screen: it spawns one color button per hair color, picks a random
 * hair, beard, body, color and name, and shows the result on preview images. The three
 * ValueSelectors hold the part indices. Each OnChange_ method copies its selector's value into an
 * index field and refreshes that preview image, while OnColorSelected applies the chosen material
 * to hair and beard. Start must build the color buttons before anything randomizes or sets up
 * navigation, because both index into the colors list. Confirming opens a confirmation box, and
 * only its accept path writes the name and indices to the active profile and runs the callback
 * given to Show.
 */
using BelowTheStone;
using BelowTheStone.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterCreation : MonoBehaviour
{
    /// <summary>
    /// Name pool for SetRandomName, which may join the front half of one entry to the back half of
    /// another.
    /// </summary>
    private static string[] RandomNames = new string[]{ "Amal", "Drildugs", "Dwovrear", "Holgroul", "Brathum", "Thoggomli", "Ruthoick", "Gruzore", "Notreathra", "Elzzaserd",
            "Notrea", "Dosgrun", "Yorbouck", "Dakkouk", "Sabreal", "Fikouline", "Kassaetelin", "Thawonelyn", "Badgrotalyn", "Krollax", "Benzdir", "Karamoloun", "Andrewox", "Mikeral", "Fiklin", "Amarthax",
            "Aurelia", "Husbaar", "Gromblook" };

    [SerializeField] private CustomizationLibrary library;

    [SerializeField] private TMP_InputField inputName;

    [SerializeField] private Transform characterAnchor;
    [SerializeField] private Image characterHair;
    [SerializeField] private Image characterBeard;
    [SerializeField] private Image characterBody;
    [SerializeField] private ValueSelector selectorHair;
    [SerializeField] private ValueSelector selectorBeard;
    [SerializeField] private ValueSelector selectorBody;
    [SerializeField] private Window window;

    [Header("Colors")]
    [SerializeField] private Transform colorsHolder;
    [SerializeField] private GameObject colorPrefab;
    /// <summary>
    /// Filled once in Start in the same order as the hair color definitions, so a button's position
    /// in this list equals the color index saved to the profile.
    /// </summary>
    private List<ColorButton> colors = new List<ColorButton>();

    [Header("Sound")]
    [SerializeField] private SoundEffectGroup soundRandom;
    [SerializeField] private SoundEffectGroup soundChangePart;

    /// <summary>
    /// Part and color indices last applied; OnConfirmCharacter saves these four values.
    /// </summary>
    private int hairIndex;
    private int beardIndex;
    private int bodyIndex;
    private int colorIndex;
    bool initialized;
    /// <summary>
    /// Set by RandomizeAll so the per-part change sound stays quiet while it updates all three
    /// parts at once.
    /// </summary>
    bool muteChangeSound;
    /// <summary>
    /// Given to Show and run after the character has been saved.
    /// </summary>
    UnityEngine.Events.UnityAction onCreatedCallback;

    private void Start()
    {
        int colorHairIndex = 0;

        foreach (CustomizationLibrary.ColorDefinition definition in Game.GameDefines.customizationLibrary.hairColor)
        {
            // The lambda gets its own copy of the counter, so each button reports its own index;
            // capturing colorHairIndex itself would give every button the final count.
            int index = colorHairIndex;
            GameObject buttonObj = Instantiate(colorPrefab, colorsHolder);

            //Setup
            ColorButton colorButton = buttonObj.GetComponent<ColorButton>();
            // Clicks pass click = true, which adds the blink animation that random picks skip.
            colorButton.Setup(definition, () => OnColorSelected(colorButton, index, true));
            colors.Add(colorButton);

            colorHairIndex++;
        }

        //Setup value selectors
        selectorHair.SetMaxValue(library.hair.Count - 1);
        selectorBeard.SetMaxValue(library.beard.Count - 1);
        selectorBody.SetMaxValue(library.body.Count - 1);

        // Randomizes silently, so opening the screen plays no sounds.
        RandomizeAll(false);
        SetupCharacterCreationNavigation();
        // From here on, OnEnable does the reset. Unity runs the first OnEnable before Start, when
        // the buttons don't exist yet.
        initialized = true;
    }

    private void OnEnable()
    {
        // Each later enable gives a fresh random character and registers the navigation again.
        if (!initialized) return;

        RandomizeAll(false);
        SetupCharacterCreationNavigation();
    }

    private void Update()
    {
        // The randomize and confirm shortcuts are read only while window.ShownFull is set.
        if (window.ShownFull)
        {
            if (BelowTheStoneMainLogic.UIActions.CharacterCustomizationRandomize.WasPerformedThisFrame())
            {
                RandomizeAll();
            }
            if (BelowTheStoneMainLogic.UIActions.CharacterCustomizationConfirm.WasPerformedThisFrame())
            {
                ConfirmCharacter();
            }
        }
    }

    /// <summary>
    /// Marks this button selected and all the others unselected, stores index as the color to save,
    /// and puts the button's material on hair and beard; the body keeps its own look.
    /// </summary>
    public void OnColorSelected(ColorButton colorButton, int index, bool click)
    {
        colorIndex = index;
        colorButton.Select(true);

        foreach (ColorButton otherButton in colors)
        {
            if (otherButton == colorButton) continue;
            otherButton.Select(false);
        }

        if (click) TransformAnimator.PlayBlinkAnimation(characterAnchor, 7, 0.1f);

        characterHair.material = colorButton.ColorDefinition.material;
        characterBeard.material = colorButton.ColorDefinition.material;
    }

    public void RandomizeAll(bool useSound = true)
    {
        // The mute covers only the three OnChange_ calls below; the blink animation still plays
        // for each of them.
        muteChangeSound = !useSound;
        // Random.Range with ints excludes the upper bound, so each pick is 0 to Count - 1,
        // matching the selector maxima set in Start.
        selectorHair.SetValue(Random.Range(0, library.hair.Count));
        selectorBeard.SetValue(Random.Range(0, library.beard.Count));
        selectorBody.SetValue(Random.Range(0, library.body.Count));
        SetRandomName();
        // The selectors were set just above, so these calls pull the new values into the index
        // fields and previews.
        OnChange_Hair();
        OnChange_Beard();
        OnChange_Body();
        muteChangeSound = false;
        // Requires a non-empty colors list: Random.Range(0, 0) returns 0, and colors[0] would then
        // be out of range.
        int color = Random.Range(0, colors.Count);
        OnColorSelected(colors[color], color, false);

        // One combined sound replaces the three muted part sounds.
        if (useSound) SoundPlayer.PlaySound(soundRandom, SoundPlayer.ChannelType.ui);
    }

    public void OnChange_Hair()
    {
        hairIndex = selectorHair.Value;

        CustomizationPart part = library.GetHair(hairIndex);
        // A Unity object converts to false when it is null or destroyed, so a missing part, or one
        // without an animationLayout, hides the image; the old sprite stays assigned but is not
        // drawn.
        characterHair.enabled = part && part.animationLayout;

        if (characterHair.enabled)
        {
            characterHair.sprite = part.animationLayout.GetDefaultBaseSprite();
        }

        // Plays on every change, including random ones.
        TransformAnimator.PlayBlinkAnimation(characterAnchor, 7, 0.1f);
        if (!muteChangeSound) SoundPlayer.PlaySound(soundChangePart, SoundPlayer.ChannelType.ui);
    }

    public void OnChange_Beard()
    {
        beardIndex = selectorBeard.Value;

        CustomizationPart part = library.GetBeard(beardIndex);
        // Same rule as hair: no part or no animationLayout hides the beard image.
        characterBeard.enabled = part && part.animationLayout;

        if (characterBeard.enabled)
        {
            characterBeard.sprite = part.animationLayout.GetDefaultBaseSprite();
        }

        TransformAnimator.PlayBlinkAnimation(characterAnchor, 7, 0.1f);
        if (!muteChangeSound) SoundPlayer.PlaySound(soundChangePart, SoundPlayer.ChannelType.ui);
    }

    public void OnChange_Body()
    {
        bodyIndex = selectorBody.Value;

        CustomizationPart part = library.GetBody(bodyIndex);
        // Same rule as hair: no part or no animationLayout hides the body image.
        characterBody.enabled = part && part.animationLayout;

        if (characterBody.enabled)
        {
            characterBody.sprite = part.animationLayout.GetDefaultBaseSprite();
        }

        TransformAnimator.PlayBlinkAnimation(characterAnchor, 7, 0.1f);
        if (!muteChangeSound) SoundPlayer.PlaySound(soundChangePart, SoundPlayer.ChannelType.ui);
    }

    public void SetRandomName()
    {
        // Both picks may land on the same entry.
        string first = RandomNames[Random.Range(0, RandomNames.Length)];
        string second = RandomNames[Random.Range(0, RandomNames.Length)];
        string generatedName = first;

        // 80% of names are spliced from the first half of first (rounded down) and the rest of
        // second from its middle. For example, Amal (length 4) gives Am, and Gruzore (length 7)
        // gives zore from index 3, so the name is Amzore. The other 20% keep first unchanged.
        if (Random.value < 0.8f)
            generatedName = first.Substring(0, first.Length / 2) + second.Substring(second.Length / 2, second.Length - (second.Length / 2));

        inputName.text = generatedName;
    }

    public void ConfirmCharacter()
    {
        // Nothing is saved here; the profile changes only if the player accepts and
        // OnConfirmCharacter runs. The typed name goes into the rich text as it stands.
        MessageBox.ShowConfirmation("Confirm Character",
            "Are you sure that's how <color=#7BB8E0>" + inputName.text + "</color> looks like?",
            OnConfirmCharacter);
    }

    private void OnConfirmCharacter()
    {
        // Saves the name and the four indices tracked by the OnChange_ methods and
        // OnColorSelected, then runs the creation callback before hiding.
        ProfileManager.ActiveProfile.SetCharacterName(inputName.text);
        ProfileManager.ActiveProfile.SetCharacterVisuals(hairIndex, beardIndex, bodyIndex, colorIndex);

        if (onCreatedCallback != null) onCreatedCallback();
        window.Hide();
    }

    public void Show(UnityEngine.Events.UnityAction onCreated)
    {
        // A later call replaces the stored callback, so only the most recent one runs.
        onCreatedCallback = onCreated;
        window.Show();
    }

    public void SetupCharacterCreationNavigation()
    {
        // These paths must match the hierarchy under this object; if a child is renamed, Find
        // returns null and the GetComponent calls below throw.
        Transform inputName = transform.Find("Frame/Section - Name/Input - Name");
        Transform buttonRandom = transform.Find("Frame/Button Random");
        Transform settingHair = transform.Find("Frame/Section - Customize/Settings/Character Customization - Hair");
        Transform settingBeard = transform.Find("Frame/Section - Customize/Settings/Character Customization - Beard");
        Transform settingBody = transform.Find("Frame/Section - Customize/Settings/Character Customization - Body");

        IUIInputNavigable navigableHair = settingHair.GetComponent<IUIInputNavigable>();
        IUIInputNavigable navigableBeard = settingBeard.GetComponent<IUIInputNavigable>();
        IUIInputNavigable navigableBody = settingBody.GetComponent<IUIInputNavigable>();

        // Vertical chain of hair, beard and body; moving down from body leads to the first color
        // button.
        Dictionary<IUIInputNavigable, List<UIInputNavigation>> uiActionNavigationLink = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>()
        {
            {
                navigableHair,
                new List<UIInputNavigation>()
                {
                    new UIInputNavigation(UIInputNavigation.Direction.down, navigableBeard)
                }
            },
            {
                navigableBeard,
                new List<UIInputNavigation>()
                {
                    new UIInputNavigation(UIInputNavigation.Direction.up, navigableHair),
                    new UIInputNavigation(UIInputNavigation.Direction.down, navigableBody)
                }
            },
            {
                navigableBody,
                new List<UIInputNavigation>()
                {
                    new UIInputNavigation(UIInputNavigation.Direction.up, navigableBeard),
                    new UIInputNavigation(UIInputNavigation.Direction.down, colors[0])
                }
            }
        };

        // The colors form one row: every button links up to body and left or right to its
        // neighbours, so with three colors the middle one has up, left and right while each end
        // has two links.
        for (int i = 0; i < colors.Count; i++)
        {
            var colorSelector = colors[i];
            List<UIInputNavigation> navigations = new List<UIInputNavigation>();

            navigations.Add(new UIInputNavigation(UIInputNavigation.Direction.up, navigableBody));

            if (i > 0) navigations.Add(new UIInputNavigation(UIInputNavigation.Direction.left, colors[i - 1]));
            if (i < colors.Count - 1) navigations.Add(new UIInputNavigation(UIInputNavigation.Direction.right, colors[i + 1]));

            uiActionNavigationLink.Add(colorSelector, navigations);
        }

        // Registers this graph with the UIInputManager; it is rebuilt each time the screen is
        // enabled.
        Singleton<UIInputManager>.Current.UseUIInputDefinition(new UIInputDefinition(uiActionNavigationLink, navigableHair, null));
    }
}
