/*
 * Flies a spawned projectile in a straight line and removes it by one of three rules picked in
 * Initialize: Maelstrom blades after ten seconds, TackShooter shots once their travelled distance
 * passes maxDistance, and all others on a timer. Each contact with a Bloon-tagged collider calls
 * Hit on it and, except for Maelstrom blades, spends one pierce.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public int pierce = 1;
    public float speed = 100f;
    /// <summary>
    /// Initialize never sets this, so hits use the value from the prefab or Inspector; Hit gets it
    /// truncated to an int, so 1.5 deals 1.
    /// </summary>
    public float damage = 1f;
    private Vector3 direction;
    private float lifeTime = 10f;
    private Tower originatingTower;
    private Rigidbody2D rb;
    private Collider2D projectileCollider;
    private float maxDistance;
    private float distanceTraveled;
    private bool isBladeMaelstrom;

    public void Initialize(Vector3 dir, int pierce, Tower tower, float speed = 100f, float maxDistance = 0f, float lifetime = 0f, bool isBladeMaelstrom = false)
    {
        direction = dir.normalized;
        this.pierce = pierce;
        this.originatingTower = tower;
        this.speed = speed;
        this.isBladeMaelstrom = isBladeMaelstrom;
        rb = GetComponent<Rigidbody2D>();
        projectileCollider = GetComponent<Collider2D>();

        rb.velocity = direction * speed;
        rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

        // Turns the sprite to face its flight, so direction (0,1) gives 90 degrees.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

        if (isBladeMaelstrom)
        {
            Destroy(gameObject, 10f); // Special lifetime for Blade Maelstrom
        }
        else if (originatingTower is TackShooter)
        {
            this.maxDistance = maxDistance; // Regular tack range stuff
        }
        else
        {
            this.maxDistance = Mathf.Infinity;
            if (lifetime > 0)
            {
                lifeTime = lifetime;
            }
            Destroy(gameObject, lifeTime);
        }
    }

    private void Update()
    {
        float travelDistance = speed * Time.deltaTime;
        distanceTraveled += travelDistance;

        // Distance is summed from speed times frame time, not read from the position; at speed 10
        // and maxDistance 1 a tack lasts about 0.1 s.
        if (!isBladeMaelstrom && originatingTower is TackShooter && distanceTraveled > maxDistance)
        {
            Destroy(gameObject); // Destroy projectiles that travel beyond maxDistance, unless it's Blade Maelstrom or not from TackShooter
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Bloon"))
        {
            bloon bloon = other.GetComponent<bloon>();
            if (bloon != null)
            {
                bloon.Hit((int)damage, originatingTower);
            }

            if (!isBladeMaelstrom) // Blade Maelstrom goes right through.
            {
                pierce--;
                if (pierce <= 0)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
