/*
 * Aims and fires one tower. Each frame Update picks the nearest collider on bloonLayer within
 * detectionRadius, turns firePoint toward it and, once the cooldown has run out, spawns a
 * projectile from firePoint. The cooldown only counts down while there is a target, so a tower
 * with nothing in range keeps whatever time it had left.
 */
using UnityEngine;

public class TowerDamageMedium : MonoBehaviour
{
    [Header("Tower Attributes")]
    public int damage;
    public GameObject projectilePrefab;
    public Transform firePoint;

    public float detectionRadius = 5f;
    public float attackSpeed = 1f;
    public float attackDelay = 0.5f;
    public LayerMask bloonLayer;
    private float attackCooldown = 0f;
    private Transform target;
    public ResourcesMediumManagement resourceManagementscript;

    void Update()
    {
        FindTarget();

        if (target != null)
        {
            RotateTowardsTarget();

            if (attackCooldown <= 0f)
            {
                Shoot();
                // The cooldown is the reciprocal of attackSpeed: at attackSpeed 2 a shot is
                // allowed every 0.5 seconds.
                attackCooldown = 1f / attackSpeed;
            }

            attackCooldown -= Time.deltaTime;
        }
    }

    void FindTarget()
    {
        Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, detectionRadius, bloonLayer);

        float closestDistance = Mathf.Infinity;
        GameObject closestEnemy = null;

        foreach (Collider2D enemy in enemies)
        {
            float distance = Vector3.Distance(transform.position, enemy.transform.position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestEnemy = enemy.gameObject;
                Debug.Log("the the blooon has been hit in the medium level , ayyoooo");      
            }
        }

        // The overlap test also catches colliders that only touch the circle, but this check uses
        // centre distance, so an enemy whose centre lies beyond detectionRadius is not targeted.
        if (closestEnemy != null && closestDistance <= detectionRadius)
        {
            target = closestEnemy.transform;
        }
        else
        {
            target = null;
        }
    }

    void RotateTowardsTarget()
    {
        Vector3 direction = target.position - transform.position;

        // Atan2 gives the world angle of the direction, so a target straight above yields 90
        // degrees and firePoint's right axis ends up pointing at it, which Shoot uses as the
        // flight direction.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        firePoint.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
    }

    void Shoot()
    {
        GameObject dart = Instantiate(projectilePrefab, firePoint.position, firePoint.rotation);
        DartProjectilesMedium projectile = dart.GetComponent<DartProjectilesMedium>();

       if (projectile != null)
        {
            projectile.damage = damage;
            // Damage is copied from the tower first; speed and pierce are passed back from the
            // prefab's own values.
            projectile.Initialize(firePoint.right, projectile.speed, projectile.pierce, null);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, detectionRadius);
    }

   
}
