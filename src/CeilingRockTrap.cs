/*
 * A falling rock hazard that starts held in place and hidden while ceiling particles play, then
 * after 0.25 s appears and is released to fall under its top-down constraint. Its collider
 * switches on only near the ground. Either landing or touching a valid target runs Hit, which
 * spawns debris and maybe an entity, hides the rock and its shadow, and destroys the parent object
 * a second later.
 */
using BelowTheStone;
using BelowTheStone.LevelSystem;
using BelowTheStone.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CeilingRockTrap : MonoBehaviour
{
    [SerializeField]
    private Team team = Team.neutral;

    private TopDownConstraint topDown;

    private CircleCollider2D circleCollider2D;
    private SpriteRenderer spriteRenderer;
    private GameObject shadow;

    [SerializeField]
    private ParticleSystem ceilingParticles;

    public GameObject[] spawnOnBreak;

    [Range(0, 1)]
    public float spawnEntityChance;
    public List<PickableItem<EntityType>> spawnEntitiesOnBreak;

    private SimpleArrayPicker<EntityType> spawnEntitiesOnBreakPicker;

    [SerializeField]
    private SoundEffectGroup landSound;

    private System.Random rand;

    public int damage;

    public int force;

    public enum Team
    {
        player, enemy, neutral
    }

    private void Awake()
    {
        topDown = GetComponent<TopDownConstraint>();
        topDown.OnGroundHit += TopDown_OnGroundHit;
        topDown.HoldPosition = true;

        circleCollider2D = GetComponent<CircleCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Needs a sibling named Shadow under the parent; Find returns null otherwise and this line
        // throws.
        shadow = transform.parent.Find("Shadow").gameObject;

        spawnEntitiesOnBreakPicker = new SimpleArrayPicker<EntityType>(spawnEntitiesOnBreak);

        rand = new System.Random();
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("StartRoutine");
    }

    private void FixedUpdate()
    {
        // Enables the trigger only at height 1 or lower while visible, so the rock can't hit
        // things while high up or after Hit has hidden it.
        if(topDown.topDownHeight <= 1 && spriteRenderer.enabled)
        {
            circleCollider2D.enabled = true;
        }
    }

    IEnumerator StartRoutine()
    {
        ceilingParticles.Play();
        spriteRenderer.enabled = false;
        circleCollider2D.enabled = false;
        yield return new WaitForSeconds(0.25f);

        spriteRenderer.enabled = true;
        topDown.HoldPosition = false;
    }

    private void TopDown_OnGroundHit()
    {
        SoundPlayer.PlaySoundEffectAtPoint(landSound, transform.position);
        Hit();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Player-team rocks skip Player-tagged colliders, and enemy-team rocks skip everything
        // else.
        if (team == Team.player && collision.tag == "Player")
        {
            return;
        }
        else if (team == Team.enemy && collision.tag != "Player")
        {
            return;
        }

        DamageReciever receiver = collision.gameObject.GetRootObject().GetComponent<DamageReciever>();
        if (receiver)
        {
            receiver.DealDamage(damage, transform.position);
        }

        Hit();
    }

    void Hit()
    {
        // Unsubscribing first stops a later ground hit from running Hit a second time after a
        // trigger hit.
        topDown.OnGroundHit -= TopDown_OnGroundHit;
        if(spawnOnBreak != null)
        {
            foreach (GameObject spawn in spawnOnBreak)
            {
                Instantiate(spawn, transform.position + (Vector3.up * 0.15f), Quaternion.identity);
            }
        }

        if(spawnEntitiesOnBreakPicker.TotalItems > 0)
        {
            // NextDouble is in [0, 1), so a chance of 0 never spawns and 1 always does.
            if(rand.NextDouble() < spawnEntityChance)
            {
                LevelUtil.CreateAndSpawnEntity(spawnEntitiesOnBreakPicker.Pick(), transform.position, null);
            }
        }

        spriteRenderer.enabled = false;
        circleCollider2D.enabled = false;
        shadow.SetActive(false);
        Destroy(transform.parent.gameObject, 1f);
    }
}
