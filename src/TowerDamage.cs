/*
 * A turret that each frame picks the nearest collider on bloonLayer within detectionRadius and
 * turns firePoint toward it. When its cooldown runs out, it fires a projectile along firePoint's
 * right axis.
 */
using UnityEngine;

public class TowerDamage : MonoBehaviour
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
    public ResourceManagement resourceManagementscript;

    void Update()
    {


        FindTarget();

        if (target != null)
        {
            RotateTowardsTarget();

            // The cooldown starts at 0, so the first target in range is shot at once. After that
            // it waits 1 / attackSpeed seconds, for example 0.5 seconds at attackSpeed 2.
            if (attackCooldown <= 0f)
            {
                Shoot();

                attackCooldown = 1f / attackSpeed;
            }

            // The countdown only advances while a target exists, so time without targets does not
            // shorten the next wait.
            attackCooldown -= Time.deltaTime;
        }
    }

    void FindTarget()
    {
        Collider2D[] bloonsInRange = Physics2D.OverlapCircleAll(transform.position, detectionRadius, bloonLayer);

        float shortestDistance = Mathf.Infinity;
        GameObject nearestBloon = null;

        foreach (Collider2D bloonCollider in bloonsInRange)
        {
            float distance = Vector3.Distance(transform.position, bloonCollider.transform.position);
            if (distance < shortestDistance)
            {
                shortestDistance = distance;
                nearestBloon = bloonCollider.gameObject;
                Debug.Log("the the blooon has been hit");
            }
            
        }

        if (nearestBloon != null && shortestDistance <= detectionRadius)
        {
            target = nearestBloon.transform;
        }
        else
        {
            target = null;
        }
    }

    void RotateTowardsTarget()
    {
        Vector3 direction = target.position - transform.position;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // Only firePoint turns. Its right axis is aimed at the target because Shoot uses
        // firePoint.right as the direction.
        firePoint.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
    }

    void Shoot()
    {
        GameObject projectileObject = Instantiate(projectilePrefab, firePoint.position, firePoint.rotation);
        Projectile projectileScript = projectileObject.GetComponent<Projectile>();

        if (projectileScript != null)
        {
            projectileScript.damage = damage;
            // The projectile's own pierce is passed back in, and null stands where DartMonkey
            // passes itself as the owner.
            projectileScript.Initialize(firePoint.right, projectileScript.pierce, null);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, detectionRadius);
    }
}
