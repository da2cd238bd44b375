/*
 * Lets a held consumable be thrown at the mouse position. Pressing use starts the hands' consume
 * animation, freezes equipment changes and fixes the throw target. When the animator leaves the
 * captured state, one item is removed from the held stack and the prefab is spawned, either as a
 * Throwable carrying the optional effect or as a Projectile. InitControlls must run before
 * updates, since OnUpdateControlls and DisableControlls use the input actions it stores.
 */
using BelowTheStone.EntityEffects;

using UnityEngine;

namespace BelowTheStone
{
    public class ThrowableItemLogic : MonoBehaviour, IEquippedItemControlls
    {
        [SerializeField] private GameObject prefabToThrow;

        [SerializeField] private SpriteRenderer spriteRenderer;

        [SerializeField] private Sprite consumedSprite;
        private Sprite normalSprite;

        [SerializeField] private float projectileHitForce = 1;
        [SerializeField] private int projectileDamage;

        [SerializeField] private AudioClip soundConsume;

        [SerializeField] private EffectType throwableEffect;

        private InlineTimer consumingTimer = new InlineTimer();

        private EquippedItem itemBaseScript;

        private BTSControlls.BasicItemActions basicControlls;

        private int consumingAnimationHash;

        private bool consumingItem;

        private Vector2 selectedThrowPosition;

        private void Awake()
        {
            itemBaseScript = GetComponent<EquippedItem>();
        }

        private void Start()
        {
            if (spriteRenderer)
            {
                normalSprite = spriteRenderer.sprite;
            }
        }

        public void InitControlls(BTSControlls btsControlls)
        {
            basicControlls = btsControlls.BasicItem;
            basicControlls.Enable();
        }

        public void DisableControlls()
        {
            basicControlls.Disable();
            // Resets the hands' horizontal scale to 1 when controls are disabled.
            Vector3 locScale = itemBaseScript.HandsController.transform.localScale;
            locScale.x = 1;
            itemBaseScript.HandsController.transform.localScale = locScale;
        }

        public void OnUpdateControlls()
        {
            Vector2 mouseInWorld = CameraUtil.GetMouseInWorld();

            Vector2 playerPos = (Vector2)itemBaseScript.GetHolderRoot().ObjectPosition();

            Vector2 aimDirection = itemBaseScript.AimDirection;

            itemBaseScript.SetHandsFlipHorizontal(aimDirection);
            itemBaseScript.SetHandAim(Vector2.right);
            itemBaseScript.SetHandsFlipVertical(Vector2.right);

            Animator handsAnim = itemBaseScript.HandsController.HandAnim;

            // A new throw starts only when none is in progress, neither the HUD nor the UI takes
            // the click, and the equipped item allows use.
            if (basicControlls.UseItem.WasPressedThisFrame() 
                && !consumingItem && !HudInteractionArea.Interaction
                && !InputUtil.IsMouseInteractingWithUI()
                && itemBaseScript.ShouldUseItem)
            {
                consumingItem = true;
                // Stays disabled until the animator leaves the consume state below.
                itemBaseScript.ParentItemEquipper.EquipUpdatingEnabled = false;
                selectedThrowPosition = mouseInWorld;
                handsAnim.SetTrigger("consume");
                handsAnim.Update(0); // update immediately so that we can grab the right value for the animation state
                consumingAnimationHash = handsAnim.GetCurrentAnimatorStateInfo(0).fullPathHash;
            }

            if (consumingItem)
            {
                // From 45% of the current state's normalized time the consumed sprite shows, if
                // both renderer and sprite are set.
                if (handsAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.45f && spriteRenderer && consumedSprite)
                {
                    spriteRenderer.sprite = consumedSprite;
                }
            }

            if (consumingItem)
            {
                // A different state hash means the consume animation has ended, which completes
                // the throw.
                if (consumingAnimationHash != handsAnim.GetCurrentAnimatorStateInfo(0).fullPathHash)
                {
                    consumingItem = false;
                    itemBaseScript.ParentItemEquipper.EquipUpdatingEnabled = true;

                    itemBaseScript.AssociatedItemStack.SubtractItems(1);

                    // Direction and distance are measured from the player's current position,
                    // while the target is the one chosen at press time.
                    var (throwDir, throwDist) = MathUtil.SeperateVector(selectedThrowPosition - playerPos);
                    SpawnAndThrowProjectile(playerPos, throwDir, throwDist);

                    if (spriteRenderer && normalSprite)
                    {
                        spriteRenderer.sprite = normalSprite;
                    }
                }
            }
        }



        private void SpawnAndThrowProjectile(Vector2 sourcePosition, Vector2 throwDir, float throwDist)
        {
            Vector2 spawnPosition = sourcePosition + throwDir * 0.5f;
            GameObject instantiated = Instantiate(prefabToThrow, spawnPosition, Quaternion.identity);

            Vector2 maxThrowPosition = sourcePosition + throwDir * 5;
            // Targets 5 units or more away are clamped along the same direction. Example: a target
            // 8 units away lands 5 units from the player; one 3 units away is used as is.
            Vector2 throwPosition = throwDist < 5 ? selectedThrowPosition : maxThrowPosition;

            Throwable throwable = instantiated.GetComponent<Throwable>();

            if (throwableEffect && throwable)
            {
                throwable.SetEffectType(throwableEffect);
            }

            if (throwable)
            {
                throwable.Throw(throwPosition);
            } 
            else
            {
                Projectile projectile = instantiated.GetComponent<Projectile>();
                if (projectile)
                {
                    // Without a Throwable, a Projectile is fired at fixed speed 10 toward the
                    // target; with neither component, the object is only spawned.
                    projectile.Setup(itemBaseScript.GetHolderRoot(), projectileDamage, 10, spawnPosition, throwPosition, projectileHitForce);
                }
            }
        }
    }
}
