/*
 * Holds the sprite, swing speed, damage, knockback and reach of a melee weapon item. SwingRate and
 * ReachDistance expose the swing speed and swing distance fields.
 */
using UnityEngine;

public class MeleItemType : ItemType
{
    [Header("Mele Weapon Properties")]
    [SerializeField]
    private Sprite mainMeleeSprite;

    [SerializeField]
    private float swingSpeed = 2f;
    [SerializeField]
    private int damage = 4;
    [SerializeField]
    private float knockback = 4f;
    [SerializeField]
    private float swingDistance = 1.5f;

    public Sprite MainMeleeSprite => mainMeleeSprite;
    public float SwingRate => swingSpeed;
    public int Damage => damage;
    public float Knockback => knockback;
    public float ReachDistance => swingDistance;

    /// <summary>
    /// With the defaults this reads "Damage: 4" and "Speed: 2" on two lines.
    /// </summary>
    public override string Stats => "Damage: " + Damage + "\nSpeed: " + SwingRate;
}
