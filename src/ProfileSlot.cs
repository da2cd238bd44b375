/*
 * Shows one save slot on the profiles page as either empty or holding a profile, and turns a click
 * into either profile creation or a game start. Setup is the single refresh point: it stores the
 * slot and profile, toggles the delete button, and fills the labels, stats and character preview
 * from the profile and the customization library. Creation, deletion and start confirmation go
 * through ProfileManager, MessageBox and the character creation screen. They then call Setup again
 * and raise OnProfileCreated or OnProfileDeleted so the menu can rebuild its navigation. Hover
 * only sets the selected flag, and Update repaints the background from it every frame.
 */
using BelowTheStone;
using BelowTheStone.Animation;
using BelowTheStone.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Displays information about a player profile and provides buttons for creating and interacting with it
public class ProfileSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IUIInputNavigable, IUIInputClickable {

    private enum State {
        empty,
        taken
    }

    [SerializeField]
    private Image background;

    [SerializeField]
    private Image frame;

    [SerializeField]
    private Color colorNormal;
    [SerializeField]
    private Color colorHover;

    // Character Data
    [SerializeField]
    private Image silhouette;

    [SerializeField]
    private Image charBody;

    [SerializeField]
    private Image charHair;

    [SerializeField]
    private Image charBeard;

    // Display Texts
    [SerializeField]
    private TextMeshProUGUI labelProfile;
    [SerializeField]
    private TextMeshProUGUI labelProgress;
    [SerializeField]
    private TextMeshProUGUI labelDeaths;

    [SerializeField]
    private TextMeshProUGUI labelGold;

    /* Display data group
     * Displayed when profile exists. Contains data such as profile name
     * the player is wearing, the cave they are currently in etc...
    */
    [SerializeField]
    private Transform groupDetails;

    [SerializeField]
    private Transform groupEmpty;

    [SerializeField]
    private Transform groupStats;

    [SerializeField]
    private AudioClip soundNewProfile;

    [SerializeField]
    private AudioClip soundDelete;

    [SerializeField]
    private Transform buttonDelete;

    private bool selected;

    public Action OnProfileCreated;
    public Action OnProfileDeleted;

    private State state;
    private int slot;

    private PlayerProfile profile;

    public bool Empty {

        get { return state == State.empty; }
    }

    // Use this for initialization
    private void Start() {

    }

    // Update is called once per frame
    private void Update() {

        background.color = selected ? colorHover : colorNormal;
    }




    public void Setup(PlayerProfile targetProfile, int slotIndex) {

        slot = slotIndex;
        profile = targetProfile;

        // The delete button's active state is also what MainMenuOptions reads when building
        // navigation, so it is set before the empty check.
        buttonDelete.gameObject.SetActive(profile != null);

        if(profile == null) {

            SetEmpty();
            return;
        }

        state = State.taken;

        // hasProfile holds tutorialFinished, not whether a profile exists. When it is false, the
        // progress label reads "The Beginning" and the stats group is hidden.
        var hasProfile = profile.eventsData.tutorialFinished;

        // Support for character names
        labelProfile.text = profile.characterDescription.characterName;

        if(!hasProfile) {

            labelProgress.text = "The Beginning";
        }
        else {
            // caveLayerReached is shown one-based: 0 displays "Cave Layer 1".
            labelProgress.text = "Cave Layer " + (profile.caveLayerReached + 1);
        }

        labelGold.text = profile.bankGold.ToString();

        groupStats.gameObject.SetActive(hasProfile);
        labelDeaths.text = profile.totalDeaths.ToString();

        groupDetails.gameObject.SetActive(true);
        groupEmpty.gameObject.SetActive(false);

        ShowCharacter(true);

        // Load hair and beard colors
        string hairColor = profile.characterDescription.hairColorId;
        string beardColor = profile.characterDescription.beardColorId;

        CustomizationLibrary.ColorDefinition cdHair = Game.GameDefines.customizationLibrary.GetColor(hairColor);
        CustomizationLibrary.ColorDefinition cdBeard = Game.GameDefines.customizationLibrary.GetColor(beardColor);

        // An unknown color id leaves the image with whatever material it already had.
        if(cdHair != null) {
            charHair.material = cdHair.material;
        }

        if(cdBeard != null) {
            charBeard.material = cdBeard.material;
        }
    }

    public void SetEmpty() {

        state = State.empty;

        groupDetails.gameObject.SetActive(false);
        groupEmpty.gameObject.SetActive(true);

        ShowCharacter(false);
    }

    private void ShowCharacter(bool show) {

        // Character slot needs to be active for scaling animation to work
        charBody.enabled = show;
        charBeard.enabled = show;
        charHair.enabled = show;

        silhouette.enabled = !show;

        if(show) {

            // Load data
            SpriteAnimationLayout bodyLayout = Game.GameDefines.customizationLibrary.GetBody(profile.characterDescription.bodyIndex).animationLayout;
            SpriteAnimationLayout beardLayout = Game.GameDefines.customizationLibrary.GetBeard(profile.characterDescription.beardIndex).animationLayout;
            SpriteAnimationLayout hairLayout = Game.GameDefines.customizationLibrary.GetHair(profile.characterDescription.hairIndex).animationLayout;

            charBody.enabled = bodyLayout != null;
            charBeard.enabled = beardLayout != null;
            charHair.enabled = hairLayout != null;

            if(bodyLayout) {
                charBody.sprite = bodyLayout.GetDefaultBaseSprite();
            }

            if(beardLayout) {
                charBeard.sprite = beardLayout.GetDefaultBaseSprite();
            }

            if(hairLayout) {
                charHair.sprite = hairLayout.GetDefaultBaseSprite();
            }

        }
            
    }


    // Triggered by Customization "Finish" button
    private void OnCharacterCreated() {

        // Click set profile before character creation, so this call takes the taken branch and
        // shows the delete button before the profile is saved.
        Setup(profile, slot);

        ProfileManager.SaveActiveProfile();

        SoundPlayer.PlaySound(soundNewProfile, SoundPlayer.ChannelType.ui, 1f, 1f);

        // Raised after Setup, so listeners rebuilding navigation find the delete button already
        // active.
        OnProfileCreated();
    }

    public void OnPointerClick(PointerEventData eventData) {

        Click();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        Select();
    }

    public void OnPointerExit(PointerEventData eventData) {
        Deselect();
    }

    public void Select() {

        // Don't select again if already active
        if(selected) {
            return;
        }

        selected = true;
        SoundPlayer.PlaySound(SoundBank.GetBank().buttonHover, SoundPlayer.ChannelType.ui);
    }

    public void Deselect() {
        selected = false;
    }

    public void Click() {

        // Create and load new profile
        if(profile == null) {

            // The new profile is made active before character creation opens, and
            // OnCharacterCreated completes the slot when that screen reports back.
            ProfileManager.CreateEmptyProfile(slot);
            profile = ProfileManager.GetPlayerProfile(slot);
            ProfileManager.SetActiveProfile(profile);

            MainMenu.ShowCharacterCreation(OnCharacterCreated);
        }

        // Start game
        else {

            // Only confirmation is wired, and it goes to OnPlayConfirm.
            MessageBox.ShowConfirmation("Start the Game", "<color=#7BB8E0>" + profile.characterDescription.characterName +
                "</color>, are you ready to go Below the Stone and make a name for yourself?", OnPlayConfirm, null, true);
        }
    }

    public void OnNewProfileSelected() {

        Setup(ProfileManager.GetPlayerProfile(slot), slot);
        SoundPlayer.PlaySound(soundNewProfile, SoundPlayer.ChannelType.ui, 1f, 1f);
    }

    public void OnPlayConfirm() {

        StartGame();
    }

    public void OnDeleteClick() {

        MessageBox.ShowConfirmation("Delete profile", "Are you sure you want to delete this profile? This action can't be reverted.", OnDeleteConfirm, null, true);
    }

    public void OnDeleteConfirm() {

        ProfileManager.DeleteProfile(slot);
        // Re-reading from ProfileManager after deletion lets Setup choose the empty or taken view
        // from what is stored. It also refreshes the delete button before listeners rebuild
        // navigation.
        Setup(ProfileManager.GetPlayerProfile(slot), slot);
        SoundPlayer.PlaySound(soundDelete, SoundPlayer.ChannelType.ui, 1f, 1f);

        OnProfileDeleted();
    }

    public void StartGame() {

        // Set again here because the chosen slot's profile may not be the active one when the
        // player picks a taken slot.
        ProfileManager.SetActiveProfile(profile);

        LoadingScreen.Show("Loading...", OnLoadingScreenShown);
    }

    private void OnLoadingScreenShown() {

        // No event data and no tutorial, must be the intro
        if(!profile.eventsData.tutorialFinished) {

            // The choice is made only after the loading screen is shown, using the same
            // tutorialFinished flag that drives the progress label.
            BelowTheStoneMainLogic.LoadGameState(GameState.Type.tutorial);
        }
        // Otherwise, go to game kingdom
        else {

            BelowTheStoneMainLogic.LoadGameState(GameState.Type.kingdom);
        }
    }
}
