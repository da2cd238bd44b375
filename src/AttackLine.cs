/*
 * Moves a trigger-collider projectile along attackVector, leaving effect prefabs behind it, and
 * damages any DamageReciever it touches that is not on its own team. The object destroys itself
 * once its computed duration has passed.
 */
using BelowTheStone;
using UnityEngine;

public class AttackLine : MonoBehaviour
{
    private Rigidbody2D rb;
    
    [Header("Line Physical Properties")]
    public Team team = Team.neutral;
    public Vector3 attackVector;
    public float attackTraversalSpeed;
    public int damage;


    [Header("Visual Effect")] public GameObject effectPrefab;
    public float effectSpawnInterval = 0.2f;

    private Vector3 currentPosition;
    private float timer;
    private float duration;
    private float effectSpawnTimer; //Spawn effect every {effectSpawnInterval} seconds
    
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        currentPosition = transform.position;
        
        timer = 0;
        // The lifetime comes from speed divided by the vector's length, plus two seconds. With
        // attackTraversalSpeed 10 and an attackVector of length 5, the line lives 10 / 5 + 2 = 4
        // seconds.
        duration = (attackTraversalSpeed / attackVector.magnitude) + 2f;
        
        effectSpawnTimer = 0;
    }

    void Update()
    {
        timer += Time.deltaTime;
        
        if (timer > duration)
        {
            Destroy(gameObject);
            return;
        }

        // The step grows with timer / duration, so the line starts almost still and speeds up to
        // the full attackVector per second near the end of its life.
        currentPosition += attackVector * (timer / duration) * Time.deltaTime;
        // Moving through the Rigidbody2D rather than the transform lets the physics engine notice
        // the trigger contacts along the way.
        rb.MovePosition(currentPosition);

        effectSpawnTimer -= Time.deltaTime;
        // effectSpawnTimer starts at zero, so one effect spawns on the first frame and then one
        // every effectSpawnInterval seconds.
        if (effectSpawnTimer <= 0)
        {
            effectSpawnTimer = effectSpawnInterval;
            var effectObject = Instantiate(effectPrefab, Vector3.zero, Quaternion.identity);
            effectObject.transform.position = currentPosition;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        DamageReciever dmgReciever = collision.GetComponent<DamageReciever>();
        if (dmgReciever == null) //can be child-collider
        {
            Hitbox hb = collision.GetComponent<Hitbox>();
            if (hb)
                dmgReciever = hb.damageReceiver;
        }
        
        // Colliders that have neither a DamageReciever nor a Hitbox are ignored.
        if (dmgReciever == null)
            return;

        //Don't deal damage to your team
        if (team == Team.player && dmgReciever.tag == "Player")
            return;
        if (team == Team.enemy && dmgReciever.tag == "Enemy")
            return;
        
        dmgReciever.DealDamage(damage, currentPosition, false, 4f);
    }

    public enum Team { player, enemy, neutral }
}
