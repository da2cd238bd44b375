/*
 * A chest that may need a key item, generates its loot when opened, and drops that loot toward the
 * player after a delay. Start chooses the loot source. TryToOpen checks for and consumes the
 * required item and plays a sound. Open adds loot to the shared list, awards currency, and
 * disables the interactor. The DropItems coroutine then spawns each listed item. Items added
 * through AddLoot before opening drop along with the generated ones.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using BelowTheStone;
using TMPro;
using BelowTheStone.InventorySystem;
using BelowTheStone.LevelSystem;
using BelowTheStone.Util;

public class TreasureChest : MonoBehaviour
{
    [SerializeField] ItemType itemRequirement;
    [SerializeField] AudioClip soundOpen;
    [SerializeField] AudioClip soundUnlockOpen;
    [SerializeField] AudioClip soundLocked;
    [SerializeField] EntityType tempEntityType;

    public Animator animator;
    public SpriteRenderer spriteRenderer;
    public Interactor interactor;
    public GameObject floatingTextPrefab;

    public string animationOpen = "open";

    [SerializeField] float delayBeforeItemSpawn;

    public int currency;

    /// <summary>
    /// Filled by AddLoot and by Open. Each entry spawns one item, so a stack of five is five
    /// entries.
    /// </summary>
    List<ItemType> loot = new List<ItemType>();

    GameObject statusText;

    [SerializeField] bool usePrefabDefinedLoot;
    [SerializeField] WeightedLoot predefinedLoot;
    [SerializeField] SimpleArrayPicker<ItemStackPicker> newCustomLoot;
    SimpleArrayPicker<ItemStackPicker> newLootTable;


    bool opened;

    void Start()
    {
        EntityObject thisEntity = GetComponent<EntityObject>();

        // Loot sources are tried in this order: a non-empty custom picker on the prefab, then the
        // entity type's new-style list, then the entity type's older loot data when no usable
        // predefined loot is set.
        if (newCustomLoot != null && newCustomLoot.TotalItems > 0)
        {
            newLootTable = newCustomLoot;
            newLootTable.RefreshWeights();
        }
        // First, check if the chest has customized it's loot somehow
        else if (thisEntity && tempEntityType)
        {
            if (tempEntityType.TEST_NewLootChestData != null && tempEntityType.TEST_NewLootChestData.Count > 0)
            {
                newLootTable = new SimpleArrayPicker<ItemStackPicker>(tempEntityType.TEST_NewLootChestData);
            }

            // If not, let's see if it's pre-defined from the global scope
            else if (predefinedLoot == null || predefinedLoot != null && predefinedLoot.NoLoot)
            {
                if (thisEntity)
                {
                    // This replaces predefinedLoot only when it is unset or marked NoLoot. Open
                    // reads it only when usePrefabDefinedLoot is on.
                    predefinedLoot = tempEntityType.TEST_LootChestData;
                }
            }
        }

        if (itemRequirement)
        {
            // The interact prompt changes so the player sees the chest must be unlocked.
            interactor.SetInteractKeyword("Unlock");   
        }
    }
    
    public void AddLoot(ItemType item)
    {
        loot.Add(item);
    }

    public IEnumerator DropItems()
    {
        // Waits delayBeforeItemSpawn, then spawns every entry in loot, each at its own randomized
        // drop position.
        yield return new WaitForSeconds(delayBeforeItemSpawn);

        // Calculate drop position
        foreach (ItemType item in loot)
        {
            GameUtil.SpawnItem(DetermineChestDropPosition(transform), item, 1);
        }
    }

    public void TryToOpen()
    {
        if (itemRequirement)
        {
            if(Game.SessionData.PlayerInventory.MainInventory.HasItem(itemRequirement))
            {
                // Each unlock consumes exactly one required item.
                Game.SessionData.PlayerInventory.MainInventory.RemoveItems(itemRequirement, 1);
            }
            else
            {
                SoundPlayer.PlaySound(soundLocked, SoundPlayer.ChannelType.effect, 1, UnityEngine.Random.Range(0.9f, 1.1f));
                // Any earlier message is destroyed first, so repeated attempts show one text
                // instead of piling up.
                if(statusText)
                {
                    Destroy(statusText);
                }
                statusText = Instantiate(floatingTextPrefab, transform.position, Quaternion.identity);
                statusText.GetComponent<TextMeshPro>().text = itemRequirement.DisplayName + " needed";

                return;
            }

            SoundPlayer.PlaySound(soundUnlockOpen, SoundPlayer.ChannelType.effect, 1, 1);
        }
        else
        {
            SoundPlayer.PlaySound(soundOpen, SoundPlayer.ChannelType.effect, 1, 1);   
        }

        // Open fills loot before the coroutine starts, so the drop loop sees the generated items.
        Open();

        StartCoroutine(DropItems());
    }

    public void Open()
    {
        opened = true;
        animator.Rebind();
        animator.Play(animationOpen);

        if (usePrefabDefinedLoot)
        {
            // This local list shadows the field, and this.loot below is the chest's drop list.
            List<ItemType> loot = predefinedLoot.GetLoot();
            if (loot != null && loot.Count > 0)
            {
                foreach (ItemType item in loot)
                {
                    this.loot.Add(item);
                }
            }
        }
        else if(newLootTable != null)
        {
            // One picker entry is chosen, and its item is added stackSize times. For example, a
            // stack size of 3 adds three entries and later drops three separate items.
            ItemStackPicker pickedLoot = newLootTable.Pick();
            int stackSize = pickedLoot.PickStackSize();
            for(int i = 0; i < stackSize; i++)
            {
                loot.Add(pickedLoot.ItemType);
            }
        }
        else
        {
            // Reached when prefab-defined loot is off and Start found no picker.
            Debug.LogError("TreasureChest did not generate any loot?");
        }

        if (currency > 0)
        {
            GameObject newText = Instantiate(floatingTextPrefab, transform.position + Vector3.up * 0.5f, Quaternion.identity) as GameObject;
            newText.GetComponent<TextMeshPro>().text = "+" + currency.ToString() + "<sprite name=coin>";
            GameUtil.AddBankGold(currency);
        }

        // Disabling the interactor stops the chest from being opened again.
        interactor.Disable();
    }

    public static Vector2 DetermineChestDropPosition(Transform selfTransform)
    {
        Vector3 dirFromTreasureToPlayer = PlayerObject.Client.transform.position - selfTransform.position;
        dirFromTreasureToPlayer.Normalize();
        // The drop point is 0.75 units toward the player, plus up to 0.15 of jitter on each axis.
        // For example, a chest at (0,0) and a player at (3,4) give the direction (0.6,0.8) and the
        // base point (0.45,0.6). If the player stands exactly on the chest, Normalize gives zero
        // and only the jitter remains.
        return selfTransform.position + dirFromTreasureToPlayer * 0.75f + (Vector3)Rand.PointIn2DRange(-0.15f, 0.15f, -0.15f, 0.15f);
    }
}
