/*
 * Handles an equipped crossbow or shotgun. InitControlls enables the gun input map and aim line,
 * plays the equip animation and starts a half-second cooldown, and DisableControlls turns the
 * input and aim line off again. Each OnUpdateControlls call aims the hands and aim line and plays
 * the reload animation during the cooldown. On fire input it spends one ammo item from the
 * holder's main inventory and fires, or dry fires when none is found. FireRangedWeapon spawns the
 * shot, applies recoil to the holder and plays the sounds.
 */
using BelowTheStone;
using BelowTheStone.InventorySystem;
using BelowTheStone.Util;
using UnityEngine;

public class RangedWeaponLogic : MonoBehaviour, IEquippedItemControlls {
    [SerializeField]
    private float                                 fireRate = 1;
    [SerializeField]
    RangedWeaponType rangedWeaponType;
    [SerializeField]
    private ItemType           ammunition;
    [SerializeField]
    GameObject firedProjectilePrefab;
    [SerializeField]
    private SoundEffectGroup dryFireSound;
    [SerializeField]
    private SoundEffectGroup fireSound;
    [SerializeField]
    float userKickback = 0;

    /// <summary>
    /// Cooldown between shots: readyToFire is set only once its Update reports completion, and
    /// cleared when a shot is attempted.
    /// </summary>
    InlineTimer         weaponFireTimer = new InlineTimer();
    bool                readyToFire = false;
    BTSControlls.GunsActions rangedControlls;
    [UnityEngine.SerializeField]
    SpriteAnimation spriteAnimation;
    EquippedItem itemBaseScript;
    CharacterHandsController characterHands;
    SoundEffectPlayer soundPlayer;

    enum RangedWeaponType {
        Crossbow,
        Shotgun
    }

    void Awake() {
        itemBaseScript = GetComponent<EquippedItem>();
        characterHands = GetComponentInParent<CharacterHandsController>();
        soundPlayer = GetComponentInChildren<SoundEffectPlayer>();
    }

    public void InitControlls(BTSControlls btsControlls) {
        rangedControlls = btsControlls.Guns;
        rangedControlls.Enable();

        PlayEquipAnimation();

        weaponFireTimer.Restart(0.5f);

        PlayerAimLine.Enable(itemBaseScript.GetHolderRoot());
        PlayerAimLine.SetLength(1);
    }

    public void DisableControlls() {        
        rangedControlls.Disable();      
        PlayerAimLine.Disable();
    }

    public void OnUpdateControlls() {
        Vector2 aimDirection = itemBaseScript.BodyAimDirection;

        // Turns the hands about Z so that their local up is the aim direction rotated 90 degrees
        // counterclockwise.
        characterHands.transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector2.Perpendicular(aimDirection));
        itemBaseScript.SetHandsFlipVertical(aimDirection);
        PlayerAimLine.SetAim(aimDirection);
        PlayerAimLine.SetLength(1f);

        // While the cooldown runs, the reload animation restarts whenever the previous clip has
        // finished.
        if (weaponFireTimer.Running && spriteAnimation.IsPlaying() == false) {
            if (rangedWeaponType == RangedWeaponType.Crossbow) {
                PlayReloadAnimation();
            }
            else if (rangedWeaponType == RangedWeaponType.Shotgun) {

                // only play the reload animation if we do have ammo
                if(FindAmmo().foundAmmo)
                    PlayReloadAnimation();
            }
        }

        if (weaponFireTimer.Update())
            readyToFire = true;

        // Fire counts only when the action reads exactly 1, so partial analog values do not shoot.
        bool fire_input = rangedControlls.Fire.ReadValue<float>() == 1;

        if (fire_input && readyToFire && InputUtil.IsMouseInteractingWithUI() == false) {
            readyToFire = false;
            // The cooldown restarts even for a dry fire; for example, a fireRate of 2 gives 0.5
            // seconds between attempts.
            weaponFireTimer.Restart(1f/fireRate);

            var (foundAmmo, ammoItemStack) = FindAmmo();
            
            if(foundAmmo) {
                PlayFireAnimation();
                // One item is removed from the found stack before the shot is fired.
                ammoItemStack.SubtractItems(1);
                FireRangedWeapon(aimDirection);
            } else {
                PlayDryFireAnimation();
                soundPlayer.PlaySoundEffect(dryFireSound);
            }
        }
    }

    public void FireRangedWeapon(Vector2 aimDirection) {

        var itemFireProjectile = GetComponent<ItemFireProjectile>();
        var holderGo = itemBaseScript.GetHolderRoot();

        // An ItemFireProjectile on the weapon takes over projectile creation; otherwise the prefab
        // spawns one unit from the holder along the aim, aimed at a point five units further.
        if(itemFireProjectile) {
            itemFireProjectile.FireProjectile(aimDirection);
        } else {
        
            Vector2       position = (Vector2)holderGo.transform.position + aimDirection;
            Quaternion    rotation = Quaternion.identity;
            GameObject    projectileGo = Object.Instantiate(firedProjectilePrefab, position, rotation);
            Projectile    projectile = projectileGo.GetComponent<Projectile>();

            projectile.Setup(itemBaseScript.GetHolderRoot(), 8, 12, position, position + aimDirection * 5, 1);

        }

        var rigidbody = holderGo.GetComponent<Rigidbody2D>();

        // apply kickback force
        if(userKickback > 0 && rigidbody) {
            // The impulse pushes the holder opposite the aim, scaled by userKickback; a zero value
            // or a missing Rigidbody2D skips it.
            Vector2 kickbackForce = -aimDirection * userKickback;

            rigidbody.AddForce(kickbackForce, ForceMode2D.Impulse);
        }

        soundPlayer.PlaySoundEffect(dryFireSound);
        soundPlayer.PlaySoundEffect(fireSound);
    }

    (bool foundAmmo, ItemStack ammo) FindAmmo()
    {
        // Looks up the holder's PlayerInventoryScript on each call and searches only its main
        // inventory for the ammunition type.
        ItemStack ammo_item = InventoryUtil.FindItemStackOfType(itemBaseScript.GetHolderRoot().GetComponent<PlayerInventoryScript>().PlayerInventory.MainInventory, ammunition);

        return (ammo_item != null, ammo_item);
    }

    void PlayEquipAnimation()
    {
        if (this.rangedWeaponType == RangedWeaponType.Crossbow)
        {
            spriteAnimation.Play("charge_bow");
            spriteAnimation.SetAnimationSpeed_BasedOnFullAnimationTime(0.8f);
        } 
        else if (this.rangedWeaponType == RangedWeaponType.Shotgun)
        {
            spriteAnimation.Play("shotgun_equip");
            spriteAnimation.SetAnimationSpeed_BasedOnFullAnimationTime(0.7f);
        }
    }

    void PlayReloadAnimation()
    {
        if (this.rangedWeaponType == RangedWeaponType.Crossbow)
        {
            spriteAnimation.Play("charge_bow");
            // The cooldown's remaining time is passed as the full animation time, so the charge
            // spans what is left of the cooldown.
            spriteAnimation.SetAnimationSpeed_BasedOnFullAnimationTime(weaponFireTimer.TimeRemaining);
        } 
        else if (this.rangedWeaponType == RangedWeaponType.Shotgun)
        {
            spriteAnimation.Play("shotgun_load_shell");
            spriteAnimation.SetAnimationSpeed_BasedOnFullAnimationTime(0.3f);
        }
    }

    void PlayFireAnimation()
    {
        if (this.rangedWeaponType == RangedWeaponType.Crossbow)
        {
            spriteAnimation.Play("fire_bow");
            spriteAnimation.SetAnimationSpeed_BasedOnFullAnimationTime(0.02f);
        } 
        else if (this.rangedWeaponType == RangedWeaponType.Shotgun)
        {
            // Shotgun firing stops the current animation instead of playing a fire clip.
            spriteAnimation.Stop(true);
        }
    }

    void PlayDryFireAnimation()
    {
        // Only the shotgun has a dry-fire animation; a crossbow dry fire only plays the sound.
        if (this.rangedWeaponType == RangedWeaponType.Shotgun)
        {
            spriteAnimation.Play("shotgun_dry_fire");
            spriteAnimation.SetAnimationSpeed_BasedOnFullAnimationTime(0.3f);
        }
    }

}
