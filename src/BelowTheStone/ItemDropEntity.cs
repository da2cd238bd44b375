/*
 * Represents an item lying in the world: it pops out with a random velocity and sound, shows its
 * stack, and lets collectors take items from it until it is empty. The stack comes from the
 * entity's ItemDropStack property in InitEntityComponents, and CanPickup keeps takers out for a
 * short delay after spawning. TakeSomeItems splits off what is taken. Once the stack is empty,
 * physics and colliders are shut off and a coroutine pulls the drop toward whoever took the last
 * items, fades it out and destroys it.
 */
using BelowTheStone.InventorySystem;
using BelowTheStone.LevelSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone
{
    public class ItemDropEntity : EntityObject
    {
        [SerializeField] private ItemDropRenderScript sprRend;
        [SerializeField] private SoundEffectGroup dropSounds;
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private SpriteRenderer mainSprite;

        private const float COLLECT_TIME = 0.2f;

        private ItemDropStack item;
        /// <summary>
        /// Half a second must pass before CanPickup can become true, so a freshly dropped item is
        /// not collected at once.
        /// </summary>
        private float pickupTimer = 0.5f;

        private bool collected;
        private GameObject collectedBy;

        public ItemStack ItemStack { get => item.ItemStack; }
        public bool CanPickup { get => !(ItemStack?.Empty ?? true) && pickupTimer <= 0; }

        private void Awake()
        {
            base.Awake();

            rb.velocity = new Vector2(UnityEngine.Random.Range(-2.0f, 2.0f), UnityEngine.Random.Range(-1.0f, 1.0f));
            // Integer Random.Range excludes the count, so every sound index it returns is valid.
            audioSource.clip = dropSounds[UnityEngine.Random.Range(0, dropSounds.SoundList.Count)];
            audioSource.Play();
        }

        private void OnValidate()
        {
        }

        private void Update()
        {
            if(item.ItemStack != null)
            {
                sprRend.UpdateItemVisuals(item.ItemStack);
            }
            if(pickupTimer > 0)
            {
                pickupTimer -= Time.deltaTime;
            }
        }

        protected override void InitEntityComponents()
        {
            item = entityData.EntityProperties.SafeGetProperty<ItemDropStack>();
            sprRend.UpdateItemVisuals(item.ItemStack);
        }

        public ItemStack TakeSomeItems(GameObject objectTaking, int amount = 1)
        {
            var stack = ItemStack.Copy();
            // The take is capped at what is left: asking for 8 from a stack of 5 returns a stack
            // of 5 and leaves 0, which starts collection.
            int subtractAmount = Mathf.Min(amount, ItemStack.StackSize);
            stack.SetStackSize(subtractAmount);
            ItemStack.SubtractItems(subtractAmount);

            if (ItemStack.Empty)
            {
                ItemCompletelyCollected(objectTaking);
            }

            return stack;
        }

        private void ItemCompletelyCollected(GameObject collectedBy)
        {
            collected = true;
            this.collectedBy = collectedBy;
            // Turning off simulation and every attached collider stops further physics and contact
            // while the drop animates away.
            rb.simulated = false;

            audioSource.clip = dropSounds[UnityEngine.Random.Range(0, dropSounds.SoundList.Count)];
            audioSource.Play();

            List<Collider2D> attachedColliders = new List<Collider2D>();
            rb.GetAttachedColliders(attachedColliders);
            foreach (Collider2D col in attachedColliders)
            {
                col.enabled = false;
            }

            StartCoroutine(ItemPickupAnimation());
        }

        IEnumerator ItemPickupAnimation()
        {
            // This local timer hides the pickup delay field and runs only for the collection
            // animation.
            float pickupTimer = COLLECT_TIME;
            Vector2 startPoint = transform.position;
            while(pickupTimer > 0.0f)
            {
                // Progress is squared so the drop speeds up toward the collector, and the target
                // is read again each frame so it follows a moving collector.
                float anim = (COLLECT_TIME - pickupTimer) / COLLECT_TIME;
                anim = anim * anim;

                Vector2 targetPosition = Vector2.Lerp(startPoint, collectedBy.transform.position, anim);
                // Opacity stays at 1 for the first half of the progress, then falls linearly: at
                // 0.75 it is 0.5, and at 1 it is 0.
                float opacity = (1.0f - Mathf.Max(anim, 0.5f)) * 2.0f;
                mainSprite.color = new Color(1.0f, 1.0f, 1.0f, opacity);
                transform.position = targetPosition;
                pickupTimer -= Time.deltaTime;
                yield return null;
            }
            Destroy(gameObject);
        }

        private void SetRandomStackSize()
        {
            // Integer Random.Range excludes its upper bound, so sizes run from 1 to 31.
            item.ItemStack.SetStackSize(UnityEngine.Random.Range(1, 32));
        }
    }
}
