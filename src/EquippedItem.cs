/*
 * Keeps the shared state of an item held in a character's hands: its item type, the stack it came
 * from, its aim values, and links to the equipper and the hands controller. Control scripts on
 * this object or its children that implement IEquippedItemControlls are found once in Awake.
 * InitPlayerControlls hands them the player controls, LateUpdate ticks them while the game is not
 * paused, and OnDisable tells them to disable. AttachToCharacter must run before the hand aim and
 * flip methods, because that is where handController is first assigned.
 */
using BelowTheStone;
using BelowTheStone.InventorySystem;
using BelowTheStone.LevelSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

public class EquippedItem : MonoBehaviour {

   
    [SerializeField]
    private ItemType itemTypeData;

   
    [SerializeField]
    private RuntimeAnimatorController handAnimations;

    private ItemStack associatedItemStack;

    private GameObject objectHoldingItem;

    private ItemEquipper parentItemEquipper;
    private CharacterHandsController handController;

    /// <summary>
    /// Filled once in Awake, so control scripts added later never get InitControlls, ticks or
    /// DisableControlls.
    /// </summary>
    private IEquippedItemControlls[] scriptsWithControlls;

    Renderer[] allRenderers;

    /// <summary>
    /// Non-null only between InitPlayerControlls and OnDisable, and LateUpdate uses it as the
    /// switch for ticking controls.
    /// </summary>
    private BTSControlls btsPlayerControlls;

    public Vector2 AimDirection { get; set; }
    public Vector2 BodyAimDirection { get; set; }

    public float ItemHoldHeight { get; set; }
    public Vector2 AimPosition { get; set; }

     
    /// <summary>
    /// A purely vertical offset of ItemHoldHeight with x always 0, which callers add to the
    /// holder's position.
    /// </summary>
    public Vector2 ItemHoldPosition {
        get {
            return new Vector2(0,ItemHoldHeight);
        }
    }
    
    public GameObject GetHolderRoot() {
        return objectHoldingItem;
    }

    public GameObject GetParent() {
        return transform.parent.gameObject;
    }

    public ItemEquipper ParentItemEquipper {
        get {
            return parentItemEquipper;
        }
    }

    public CharacterHandsController HandsController {
        get {
            return handController;
        }
    }

    /// <summary>
    /// A direct cast, so asking for a type the stored ItemType is not throws, while a null
    /// itemTypeData comes back as null.
    /// </summary>
    public T GetItemStats<T>() where T : ItemType {
        return (T)itemTypeData;
    }
    public ItemType ItemTypeData {
        get {
            return itemTypeData;
        }
    }
    
    public RuntimeAnimatorController HandAnimations {
        get {
            return handAnimations;
        }
    }
    public ItemStack AssociatedItemStack {
        get {
            return associatedItemStack;
        }
    }
    /// <summary>
    /// False only in the kingdom game state, and placement checks it before consuming an item.
    /// </summary>
    public bool ShouldUseItem {
        get {
            return BelowTheStoneMainLogic.CurrentGameState != GameState.Type.kingdom;
        }
    }
    private void Awake()
    {
        allRenderers = GetComponentsInChildren<Renderer>();
        scriptsWithControlls = GetComponentsInChildren<IEquippedItemControlls>();
    }
    
    private void OnDisable()
    {
        foreach(IEquippedItemControlls controll in scriptsWithControlls) {
            controll.DisableControlls();
        }
        // Clearing this stops LateUpdate from ticking controls until InitPlayerControlls is called
        // again.
        btsPlayerControlls = null;
    }

    private void LateUpdate() {
        if (btsPlayerControlls != null)
        {
            if (Game.Paused == false) {
                foreach (IEquippedItemControlls controll in scriptsWithControlls) {
                    // Assumes every control script is a MonoBehaviour, and disabled ones are
                    // skipped here but still receive InitControlls and DisableControlls.
                    if (((MonoBehaviour)controll).enabled) {
                        controll.OnUpdateControlls();
                    }
                }
            }
        }
      
    }
    //All Renderers on or off 
    public void EnableRenderers(bool enable) {
        foreach (var renderer in allRenderers)
        {
            renderer.enabled = enable;
        }
    }
    internal void Init(ItemEquipper parentItemEquipper) {
        this.parentItemEquipper = parentItemEquipper;
    }
    /// <summary>
    /// When no stack is passed, AssociatedItemStack stays null.
    /// </summary>
    public void InitItemData(ItemType typeData, ItemStack itemStack = null) {
        itemTypeData = typeData;
        associatedItemStack = itemStack;
    }
    public void InitPlayerControlls(BTSControlls btsControlls) {
        this.btsPlayerControlls = btsControlls;
        foreach(IEquippedItemControlls controll in scriptsWithControlls) {
            controll.InitControlls(btsControlls);
        }
    }

    /// <summary>
    /// Zeroing local position and rotation puts the item exactly on the attach point, and the
    /// holder root and hands controller are then looked up from the new parent.
    /// </summary>
    public void AttachToCharacter(GameObject attachTo) {
        transform.parent = attachTo.transform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        
        objectHoldingItem = attachTo.GetRootObject();
        handController = GetComponentInParent<CharacterHandsController>();
    }

    public void SetHandAim(Vector2 aimDirection) {
        // With forward as the view axis and the aim's perpendicular as up, the hands turn about z
        // so their local x follows the aim: aim (1,0) gives up (0,1), which is no rotation.
        handController.transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector2.Perpendicular(aimDirection));
     }
    public void SetHandsFlipVertical(Vector2 aimDirection) {
        Transform handsTransform = handController.transform;
        // Any aim with negative x sets y scale to -1, so hands turned to point left are mirrored
        // rather than upside down, and x of 0 counts as right.
        float flip = aimDirection.x < 0 ? -1 : 1;
        handsTransform.localScale = new Vector3(handsTransform.localScale.x, flip, handsTransform.localScale.z);
    }
    public void SetHandsFlipHorizontal(Vector2 aimDirection) {

        Vector3 handsScale = handController.transform.localScale;

        // Only x is replaced, with -1 or 1, so y and z keep whatever the vertical flip set.
        handsScale.x = aimDirection.x < 0 ? -1 : 1;

        HandsController.transform.localScale = handsScale;
    }
   
}
