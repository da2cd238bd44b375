/*
 * Gives a destructible prop hit feedback and break behaviour; OnDamaged and OnBroken are entry
 * points for a caller that tracks the Health. A hit blinks the sprite, plays a sound and a wobble,
 * and advances the damage-stage sprite. A break either spawns creatures or drops loot, never both.
 * It then plays the sounds, shows the destroyed look and hides the listed objects, and can destroy
 * the root object.
 */
using BelowTheStone;
using BelowTheStone.Util;
using UnityEngine;
using Random = UnityEngine.Random;

public class BreakableObject : MonoBehaviour
{
    [Header("Settings")]
    [SerializeReference] [SerializeField] private Health health = new();
    [SerializeField] private bool hitAnimation = true;
    [SerializeField] private bool destroyObjectOnBroken = true;
    [SerializeField] private string destroyAnimation = "";
    
    [SerializeField] private SoundEffectGroup hitSound;
    [SerializeField] private SoundEffectGroup destroySound;
    
    [Header("Drops")]
    [SerializeField] private WeightedLoot loot;
    [SerializeField] private SimpleArrayPicker<ItemStackPicker> newLootTable;
    [SerializeField] private float creatureSpawnChance;
    [SerializeField] private SimpleArrayPicker<EntitySpawn> creatureSpawns;
    [System.Serializable]
    private class EntitySpawn
    {
        public EntityType entity;
        public int spawnAmount = 1;
    }
    
    [Header("References")]
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private SpriteAnimation spriteAnimator;
    [SerializeField] private SequenceSpriteRenderer sequenceSpriteRenderer;
    [SerializeField] private Sprite destroyedSprite;
    [SerializeField] private GameObject[] disableOnDestroy;
    [SerializeField] private SpriteBlinker blinker;

    [SerializeField] private StaticCaveEntity staticEnt;
    [SerializeField] private Sprite[] destroyedSpriteVariants;

    public Health Health => health;
    /// <summary>
    /// True only when the table exists and holds at least one item; the property pattern yields
    /// false for a null table.
    /// </summary>
    private bool IsNewLootTableAvailable => newLootTable is { TotalItems: > 0 };

    private void Start()
    {
        // Both pickers have RefreshWeights called before any OnBroken pick can use them.
        creatureSpawns.RefreshWeights();
        newLootTable?.RefreshWeights();
    }

    public void OnDamaged()
    {
        blinker?.Blink();

        SoundPlayer.PlaySoundEffectAtPoint(hitSound, transform.position);

        if (hitAnimation)
        {
            // The wobble strength lies between 0.05 and 0.15 and gets a random sign, so the tilt
            // goes either way.
            float rotationAmplitude = Random.Range(0.05f, 0.15f);
            if (Random.value > 0.5f)
                rotationAmplitude *= -1;
            
            // The wobble is played on the sprite renderer's transform when that field is set, and
            // on this object's own transform when it is null.
            TransformAnimator.PlayBlinkAnimation(spriteRenderer?.transform ?? transform,
                UnityEngine.Random.Range(7, 8f), rotationAmplitude);
        }

        if (sequenceSpriteRenderer)
        {
            // Lower health selects a later stage. With 4 terms and health 0.6, 4 − 2.4 = 1.6 is
            // ceiled to 2, and minus 1 gives term 1. Health near zero gives term 3, the last one.
            sequenceSpriteRenderer.SetTerm(Mathf.CeilToInt(sequenceSpriteRenderer.TermCount - health.normalized * sequenceSpriteRenderer.TermCount) - 1);
        }
    }

    public void OnBroken()
    {
        bool spawnedCreature = false;

        // Creature-Spawn
        if (Random.value < creatureSpawnChance)
        {
            EntityType spawnEntityType = null;
            int spawnCount = 0;

            // Spawn chance
            if (creatureSpawns != null && creatureSpawns.TotalItems > 0)
            {
                // PickItem returns the whole weighted entry, and its item carries both the entity
                // type and how many to spawn.
                PickableItem<EntitySpawn> picked = creatureSpawns.PickItem();
                spawnEntityType = picked.item.entity;
                spawnCount = picked.item.spawnAmount;
            }

            // Spawn
            if (spawnEntityType)
            {
                for (int i = 0; i < spawnCount; i++)
                {
                    // Each creature gets a small random offset of up to 0.1 on x and y, so several
                    // spawns don't stack on one point.
                    Instantiate(spawnEntityType.MainEntityPrefab, transform.position +
                                                                  new Vector3(Random.Range(-0.1f, 0.1f),
                                                                      Random.Range(-0.1f, 0.1f), 0),
                        Quaternion.identity);
                }

                spawnedCreature = true;
            }
        }

        // No spawn -> drop loot
        if (!spawnedCreature && IsNewLootTableAvailable)
        {
            // The new table takes priority over the legacy WeightedLoot whenever it has items;
            // Random.value drives its pick and the stack size is drawn separately.
            ItemStackPicker picked = newLootTable.PickItem(Random.value).item;
            GameUtil.DropLoot(transform.position, picked.ItemType, picked.PickStackSize());
        }
        else if (!spawnedCreature)
        {
            GameUtil.DropLoot(loot, transform.position);
        }

        // Both the hit sound and the destroy sound play, so the final blow sounds like a hit as
        // well.
        SoundPlayer.PlaySoundEffectAtPoint(hitSound, transform.position);
        SoundPlayer.PlaySoundEffectAtPoint(destroySound, transform.position);

        if (!string.IsNullOrEmpty(destroyAnimation))
        {
            // With a destroy animation set, the animator takes over; otherwise the static
            // destroyedSprite is shown.
            spriteAnimator.Play(destroyAnimation);
        }
        else
        {
            spriteRenderer.sprite = destroyedSprite;
        }

        if (blinker)
            blinker.Stop();

        if (staticEnt)
        {
            // Runs after the branch above, so a StaticCaveEntity swaps in the sprite variant
            // matching its EntityVariant index in place of that result.
            spriteRenderer.sprite = destroyedSpriteVariants[staticEnt.EntityVariant];
        }

        foreach (var obj in disableOnDestroy)
            obj.gameObject.SetActive(false);
        
        if(destroyObjectOnBroken)
            Destroy(gameObject.GetRootObject());
    }
}
