/*
 * Straight-flying dart that damages each bloon it touches until its pierce is used up, and removes
 * itself after 10 seconds either way.
 */
using UnityEngine;

public class DartProjectilesMedium : MonoBehaviour
{
    private Vector3 direction;
    private TowerMedium originatingtowerMedium;
    public int pierce = 1;
    public float speed = 100f;
    public float damage = 1f;

    public void Initialize(Vector3 dir, float speed, int pierce, TowerMedium tower)
    {
        // Normalised so that speed alone sets the units moved per second.
        direction = dir.normalized;
        this.speed = speed;
        this.pierce = pierce;
        originatingtowerMedium = tower;

        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

        Destroy(gameObject, 10f);
    }

    void Update()
    {
        transform.position += direction * speed * Time.deltaTime;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Bloon"))
        {
            BloonsMedium bloon = other.GetComponent<BloonsMedium>();
            if (bloon != null)
            {
                // Damage is truncated to an int, so 2f deals 2.
                bloon.Hit((int)damage, originatingtowerMedium);
            }
            // Pierce drops for every Bloon-tagged collider touched, even one without a
            // BloonsMedium component.
            pierce--;
            if (pierce <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
