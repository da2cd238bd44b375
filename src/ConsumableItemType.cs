/*
 * Builds the stats text in OnValidate, from the effect name and default duration when an effect is
 * set, or from the heal amount otherwise. Stats returns that cached string, building it first if
 * OnValidate has not run.
 */
using BelowTheStone.EntityEffects;
using UnityEngine;

public class ConsumableItemType : ItemType
{
    [SerializeField]
    [Header("Consumable Properties")]
    private int healAmount;
    private EffectType effect;
    private string stats = "";

    private void OnValidate()
    {
        stats = effect ? 
            "Effect: " + effect.DisplayName + " for " + effect.DefaultDuration.ToString() + " seconds." 
            : "Health: " + healAmount.ToString();
    }

    public override string Stats
    {
        get
        {
            if (string.IsNullOrEmpty(stats))
                OnValidate();
            return stats;
        }
    }
}
