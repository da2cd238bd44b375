/*
 * A plant that can be picked once. It shows the sprite variant chosen by its StaticCaveEntity.
 * Picking may drop one item, swaps in the matching picked sprite, and disables the child
 * interactor so the plant can't be picked again.
 */
using UnityEngine;
using System;

public class PickablePlantEntity : MonoBehaviour
{
    [SerializeField] ItemType pickedItemDrop;
    [SerializeField, Range(0, 1)] float dropChance = 1;
    
    [SerializeField] int plantVariantID;
    [SerializeField] Sprite[] plantSpriteVariants;
    [SerializeField] Sprite[] pickedSpriteVariants;
    [SerializeField] SpriteRenderer mainSpriteRenderer;

    StaticCaveEntity staticEnt;

    System.Random rand;

    bool picked = false;

    void Awake()
    {
        staticEnt = GetComponent<StaticCaveEntity>();
        rand = new System.Random();
    }

    public void Start()
    {
        UpdateVisuals();
    }

    void OnValidate()
    {
        staticEnt = GetComponent<StaticCaveEntity>();
        UpdateVisuals();
    }

    void UpdateVisuals()
    {
        // The variant index comes from StaticCaveEntity and is used for both sprite arrays here,
        // so each array needs an entry for every variant that component can choose.
        plantVariantID = staticEnt.EntityVariant;

        mainSpriteRenderer.sprite = plantSpriteVariants[plantVariantID];
    }

    public void PickPlant()
    {
        if(picked)
        {
            return;
        }
        picked = true;
        
        if(pickedItemDrop)
        {
            // NextDouble returns a value in [0, 1), so a dropChance of 1 always drops and 0 never
            // does. A value of 0.25 drops about one time in four.
            if((float)rand.NextDouble() < dropChance)
            {
                
                GameUtil.SpawnItem(transform.position, pickedItemDrop, 1);
            }
        }

        // The same variant index picks the picked sprite, so the plant keeps its look after
        // picking.
        mainSpriteRenderer.sprite = pickedSpriteVariants[plantVariantID];
        Interactor interactor = GetComponentInChildren<Interactor>();
        if(interactor)
        {
            interactor.Disable();
        }
    }
}
