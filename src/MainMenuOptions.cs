/*
 * Switches the menu between panel groups by cross-fading their CanvasGroups and animating the
 * height of one shared RectTransform, and publishes a UI input navigation graph for whichever
 * group is shown. Show_Main and Show_Profiles call ShowGroup, which records the outgoing and
 * incoming groups and starts a timer; Update advances that timer until the fade ends and the
 * outgoing group is deactivated. Each Show method then rebuilds the navigation graph from fixed
 * child paths and hands it to the UIInputManager singleton. The profile graph is also rebuilt
 * whenever a profile slot reports a created or deleted profile, because those events change which
 * delete buttons exist.
 */
using BelowTheStone;
using BelowTheStone.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

/* Creates a smooth transition between different menu options, such as the Main menu and the Profiles page
 * Height changes are handled by changing the sizeDelta Y of the provided animated transform
 * 
 * Make sure that the group transforms (Main, Profiles etc...) under animatedTransform aren't set to 
 * Vertical Layout or any equivalent layout component, as manually modifying their heights would otherwise
 * cause unity to freak out and lock their sizes
 */
public class MainMenuOptions : MonoBehaviour {

    // Rect transform whose height should be animated
    [SerializeField]
    private RectTransform animatedTransform;

    // Array of menu options that can be displayed
    [SerializeField]
    private MenuGroupOption[] options;

    // Animation curve used for smoothing height transitions
    [SerializeField]
    private AnimationCurve animationCurve;

    // Speed of animation
    [SerializeField]
    private float animationSpeed = 8f;

    /// <summary>
    /// previous stays null until the first ShowGroup. Update only reads it once transition is true,
    /// and ShowGroup sets transition after assigning previous.
    /// </summary>
    private MenuGroupOption previous;
    private MenuGroupOption next;

    /// <summary>
    /// timer runs from 0 to 1 over one transition and drives both the height curve and the linear
    /// fade.
    /// </summary>
    private float timer;
    private bool transition;

    private float startHeight;

    [SerializeField]
    private List<UIInputAction> uiInputActions;

    // Use this for initialization
    private void Start() {

        // Set all groups as inactive
        // Also immediately fashes out fade components
        foreach(MenuGroupOption g in options) {

            // Hidden groups start fully transparent so that a later transition fades them in from
            // 0.
            g.canvasGroup.alpha = 0f;
            g.transform.gameObject.SetActive(false);
        }

        // Set default option
        next = options[0];
        // options[0] is the group Show_Main uses. It becomes the starting next and is visible
        // without a transition, so options needs at least one entry.
        options[0].transform.gameObject.SetActive(true);
        next.canvasGroup.alpha = 1f;


        // The three slots are found by fixed hierarchy paths, so renaming them breaks Start.
        var slot0 = transform.Find("Options - Profiles/Profile Slot 1").GetComponent<ProfileSlot>();
        var slot1 = transform.Find("Options - Profiles/Profile Slot 2").GetComponent<ProfileSlot>();
        var slot2 = transform.Find("Options - Profiles/Profile Slot 3").GetComponent<ProfileSlot>();

        // Creating or deleting a profile toggles that slot's delete button, so both events rebuild
        // the profile navigation graph.
        slot0.OnProfileCreated += SetupProfileNavigation;
        slot0.OnProfileDeleted += SetupProfileNavigation;
        slot1.OnProfileCreated += SetupProfileNavigation;
        slot1.OnProfileDeleted += SetupProfileNavigation;
        slot2.OnProfileCreated += SetupProfileNavigation;
        slot2.OnProfileDeleted += SetupProfileNavigation;
    }

    // Update is called once per frame
    private void Update() {

        if(!transition) {

            return;
        }

        // With animationSpeed 8, a transition takes about 1/8 second. At a deltaTime of 0.05 the
        // timer goes 0.4, then 0.8, then would reach 1.2 and is clamped.
        timer += Time.deltaTime * animationSpeed;

        // Stop animation at 1
        if(timer >= 1f) {

            // Clamping before evaluating makes the last frame land exactly on the target height
            // and on full alpha.
            timer = 1f;
            transition = false;

            // Hide previous element
            previous.transform.gameObject.SetActive(false);
        }

        // Evaluate animation curve
        float fract = animationCurve.Evaluate(timer);
        // Example: going from 154 to 200 with a curve value of 0.5 gives 154 + 46 × 0.5 = 177. A
        // curve that rises above 1 briefly makes the panel taller than the target.
        float height = previous.panelHeight + (next.panelHeight - previous.panelHeight) * fract;

        // Logic for fading:
        // Using an animation curve here for fading transition can sometimes create weird effects since a value can end up smaller than 0
        previous.canvasGroup.alpha = 1f - timer;
        next.canvasGroup.alpha = timer;

        // sizeDelta is a struct copy, so it is changed locally and then assigned back.
        Vector2 size = animatedTransform.sizeDelta;
        size.y = height;

        animatedTransform.sizeDelta = size;
    }

    private void ShowGroup(MenuGroupOption option) {

        // Requesting the group that is already shown, or already fading in, does nothing, so no
        // transition restarts.
        if(option == next) {

            return;
        }

        previous = next;
        next = option;

        timer = 0f;
        transition = true; 
        
        // Every group ends its fade-out at alpha 0, so the incoming group is activated invisible
        // and fades in from there.
        next.transform.gameObject.SetActive(true);
    }


    public void Show_Profiles() {

        // options[1] is the profiles group.
        ShowGroup(options[1]);
        SetupProfileNavigation();
    }

    public void Show_Main() {

        ShowGroup(options[0]);

        // Reset UI input
        SetupMenuNavigation();
    }

    public void SetupMenuNavigation() {

        // Every target is looked up by a fixed hierarchy path on each call. If a child is missing,
        // Find returns null and the GetComponent call throws.
        var play = transform.Find("Options - Main/Option 1").GetComponent<IUIInputNavigable>();
        var settings = transform.Find("Options - Main/Option 2").GetComponent<IUIInputNavigable>();
        var exit = transform.Find("Options - Main/Option 3").GetComponent<IUIInputNavigable>();

        // The promo and social buttons live under a separate root object, found by name in the
        // scene rather than under this menu.
        var canvas = GameObject.Find("[ Canvas ]");
        var promoButton = canvas.transform.Find("Razer Promo/frame/Canvas/Menu Button").GetComponent<IUIInputNavigable>();
        var socialDiscord = canvas.transform.Find("Social Buttons/discord").GetComponent<IUIInputNavigable>();
        var socialTwitter = canvas.transform.Find("Social Buttons/twitter").GetComponent<IUIInputNavigable>();
        var socialSteam = canvas.transform.Find("Social Buttons/steam").GetComponent<IUIInputNavigable>();
        var socialWebsite = canvas.transform.Find("Social Buttons/website").GetComponent<IUIInputNavigable>();

        // Each entry lists only the moves out of that element, so links are one-way. Play has only
        // down, exit's down leads to the promo button, left from there walks through the social
        // buttons in turn, and up from any of them returns to exit.
        Dictionary<IUIInputNavigable, List<UIInputNavigation>> navigation = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>() {

            { play, new List<UIInputNavigation>() {
                    new UIInputNavigation(UIInputNavigation.Direction.down, settings)
            } },
            { settings, new List<UIInputNavigation>() {
                    new UIInputNavigation(UIInputNavigation.Direction.up, play),
                    new UIInputNavigation(UIInputNavigation.Direction.down, exit),
            } },
            { exit, new List<UIInputNavigation>() {
                    new UIInputNavigation(UIInputNavigation.Direction.up, settings),
                    new UIInputNavigation(UIInputNavigation.Direction.down, promoButton)
            } },
            { promoButton, new List<UIInputNavigation>() {
                    new UIInputNavigation(UIInputNavigation.Direction.up, exit),
                    new UIInputNavigation(UIInputNavigation.Direction.left, socialWebsite)
            } },
            { socialWebsite, new List<UIInputNavigation>() {
                    new UIInputNavigation(UIInputNavigation.Direction.up, exit),
                    new UIInputNavigation(UIInputNavigation.Direction.left, socialSteam),
                    new UIInputNavigation(UIInputNavigation.Direction.right, promoButton),
            } },
            { socialSteam, new List<UIInputNavigation>() {
                    new UIInputNavigation(UIInputNavigation.Direction.up, exit),
                    new UIInputNavigation(UIInputNavigation.Direction.left, socialTwitter),
                    new UIInputNavigation(UIInputNavigation.Direction.right, socialWebsite)
            } },
            { socialTwitter, new List<UIInputNavigation>() {
                    new UIInputNavigation(UIInputNavigation.Direction.up, exit),
                    new UIInputNavigation(UIInputNavigation.Direction.left, socialDiscord),
                    new UIInputNavigation(UIInputNavigation.Direction.right, socialSteam)
            } },
            { socialDiscord, new List<UIInputNavigation>() {
                    new UIInputNavigation(UIInputNavigation.Direction.up, exit),
                    new UIInputNavigation(UIInputNavigation.Direction.right, socialTwitter)
            } },
        };

        // play is focused when the definition is applied; both menu graphs share the same
        // uiInputActions list.
        Singleton<UIInputManager>.Current.UseUIInputDefinition(new UIInputDefinition(navigation, play, uiInputActions));
    }

    /// <summary>
    /// The slots form a left column: slot 1, slot 2, slot 3, then back. A delete button joins a
    /// right column only while its GameObject is active, which ProfileSlot.Setup sets exactly when
    /// the slot holds a profile.
    /// </summary>
    public void SetupProfileNavigation() {

        IUIInputNavigable slot1 = transform.Find("Options - Profiles/Profile Slot 1").GetComponent<IUIInputNavigable>();

        var delete1 = (transform.Find("Options - Profiles/Profile Slot 1/Delete Button")).gameObject;
        var deleteButton1 = delete1.GetComponent<BelowTheStone_Button>();

        IUIInputNavigable slot2 = transform.Find("Options - Profiles/Profile Slot 2").GetComponent<IUIInputNavigable>();

        var delete2 = (transform.Find("Options - Profiles/Profile Slot 2/Delete Button")).gameObject;
        var deleteButton2 = delete2.GetComponent<BelowTheStone_Button>();

        IUIInputNavigable slot3 = transform.Find("Options - Profiles/Profile Slot 3").GetComponent<IUIInputNavigable>();

        var delete3 = (transform.Find("Options - Profiles/Profile Slot 3/Delete Button")).gameObject;
        var deleteButton3 = delete3.GetComponent<BelowTheStone_Button>();

        IUIInputNavigable back = transform.Find("Options - Profiles/Back").GetComponent<IUIInputNavigable>();

        Dictionary<IUIInputNavigable, List<UIInputNavigation>> navigation = new Dictionary<IUIInputNavigable, List<UIInputNavigation>>() {

            { slot1, new List<UIInputNavigation>() {
                new UIInputNavigation(UIInputNavigation.Direction.down, slot2),   
            } },
        };

        // Example: with only slot 2 taken, only delete2 is active. Slot 2 gets a right move to its
        // delete button, that button gets only a left move back, and the other slots have no right
        // move.
        if(delete1.activeSelf)
            navigation[slot1].Add(new UIInputNavigation(UIInputNavigation.Direction.right, deleteButton1));

        // The deleteButton1 entry must exist before the next step indexes it, and the same
        // activeSelf test guards both. Each key is added only once, because Dictionary.Add throws
        // on a duplicate.
        if(delete1.activeSelf)
            navigation.Add(deleteButton1, new List<UIInputNavigation>() {
                new UIInputNavigation(UIInputNavigation.Direction.left, slot1)
            });

        if(delete1.activeSelf && delete2.activeSelf)
            navigation[deleteButton1].Add(new UIInputNavigation(UIInputNavigation.Direction.down, deleteButton2));

        navigation.Add(slot2, new List<UIInputNavigation>() {
            new UIInputNavigation(UIInputNavigation.Direction.up, slot1),
            new UIInputNavigation(UIInputNavigation.Direction.down, slot3)
        });

        if(delete2.activeSelf)
            navigation[slot2].Add(new UIInputNavigation(UIInputNavigation.Direction.right, deleteButton2));

        if(delete2.activeSelf) {

            navigation.Add(deleteButton2, new List<UIInputNavigation>() {
                new UIInputNavigation(UIInputNavigation.Direction.left, slot2)
            });

            if(delete1.activeSelf)
                navigation[deleteButton2].Add(new UIInputNavigation(UIInputNavigation.Direction.up, deleteButton1));

            if(delete3.activeSelf)
                navigation[deleteButton2].Add(new UIInputNavigation(UIInputNavigation.Direction.down, deleteButton3));
        }

        navigation.Add(slot3, new List<UIInputNavigation>() {
            new UIInputNavigation(UIInputNavigation.Direction.up, slot2),   
            new UIInputNavigation(UIInputNavigation.Direction.down, back),
        });

        if(delete3.activeSelf)
            navigation[slot3].Add(new UIInputNavigation(UIInputNavigation.Direction.right, deleteButton3));

        if(delete3.activeSelf) {
            navigation.Add(deleteButton3, new List<UIInputNavigation>() {
                 new UIInputNavigation(UIInputNavigation.Direction.left, slot3)
            });

            if(delete2.activeSelf)
                navigation[deleteButton3].Add(new UIInputNavigation(UIInputNavigation.Direction.up, deleteButton2));

            // The third delete button always leads down to back, but back leads up only to slot 3.
            navigation[deleteButton3].Add(new UIInputNavigation(UIInputNavigation.Direction.down, back));
        }

        navigation.Add(back, new List<UIInputNavigation>() {
            new UIInputNavigation(UIInputNavigation.Direction.up, slot3)
        });

        // Focus returns to the first slot whenever the graph is rebuilt, including after a profile
        // is created or deleted.
        Singleton<UIInputManager>.Current.UseUIInputDefinition(new UIInputDefinition(navigation, slot1, uiInputActions));
    }


    /// <summary>
    /// Serialized settings for one group. panelHeight is the height animatedTransform takes while
    /// that group is shown, 154 unless set in the inspector.
    /// </summary>
    [Serializable]
    private class MenuGroupOption {

        public Transform transform;
        public CanvasGroup canvasGroup;
        public float panelHeight = 154f;
    }
}
