/*
 * Defines a creature status effect as a database asset: its type, strength, duration, optional
 * damage over time and HUD display. GetTooltipStats turns these settings into tooltip text.
 */
using BelowTheStone;
using UnityEngine;

[CreateAssetMenu(fileName = "Creature Effect Data", menuName = "Below The Stone/Creature Effect Data", order = 1)]
public class CreatureEffectData : BelowTheStone.NewDatabase.DatabaseElement
{
    [Header("General")]
    public CreatureEffectType type = CreatureEffectType.none;
    public float duration = 5f;
    public float value = 0f;
    public GameObject visualEffectPrefab;
    public string displayName;
    public string tooltipDescription;
    
    [Header("Damage")] 
    public bool dealDamageOverTime;
    public float damageOverTime;
    public int damageTicks = 2;

    [Header("Display")] 
    public bool showOnHud = true;
    public Sprite displayIcon;
    public Color iconColor = Color.white;
    
    internal string GetTooltipStats()
    {
        string tooltipStats = "";

        if (type == CreatureEffectType.movementSpeed)
            tooltipStats = (value * 100) + "% movement speed decreased";

        if (type == CreatureEffectType.stun)
            tooltipStats = "Stunned in place";

        if (dealDamageOverTime)
        {
            // The damage line goes on a new line after any type text; for other effect types the
            // text starts with that line break.
            tooltipStats += "\n";

            // The total damage is split evenly across the ticks. damageOverTime 10 with 2 ticks
            // over 5 seconds reads "5  dmg every 2.5s".
            float totalTickDmg = damageOverTime / (float)damageTicks;
            tooltipStats += totalTickDmg + "  dmg every " + (duration / (float)damageTicks).ToString("0.0") + "s";
        }

        return tooltipStats;
    }
}
