/*
 * Base behaviour for fixed cave objects. On wake it finds the main DamageReciever and picks a
 * random sprite variant. Each time it is enabled, it snaps its position to the world grid. Other
 * components read the chosen variant through EntityVariant.
 */
using BelowTheStone;
using UnityEngine;

public class StaticCaveEntity : MonoBehaviour
{
    public int EntityVariant { get => entityVariant; set => entityVariant = value; }
    public DamageReciever DamageReciever => dmgRec;

    [SerializeField] SpriteRenderer mainSpriteRenderer;
    [SerializeField] Sprite[] defaultSpriteVariants;

    [SerializeField] int entityVariant;
    DamageReciever dmgRec;

    private void Awake()
    {
        dmgRec = this.FindMainComponentInObject<DamageReciever>();
        
        // The integer Random.Range leaves out the upper bound, so with three sprites the variant
        // is 0, 1 or 2. This overwrites any serialized value.
        entityVariant = Random.Range(0, defaultSpriteVariants.Length);
        
        if(defaultSpriteVariants != null && defaultSpriteVariants.Length > 0)
        {
            mainSpriteRenderer.sprite = defaultSpriteVariants[entityVariant];
        }
    }

    void OnEnable()
    {
        Vector2 pos = transform.position;
        // Snapping runs on every enable, so a moved object lines up with the grid again when it is
        // turned back on.
        pos = MathUtil.SnapToWorldGrid(pos, 32f);
        transform.position = pos;
    }

    void Update()
    {

    }

    void UpdateVisuals()
    {
        
    }
}
