/*
 * Tracks a bloon's health and destroys its GameObject once damage drains it.
 */
using UnityEngine;

public class Bloon : MonoBehaviour
{
    public bool isCamo;
    public float health = 1f;

    public void TakeDamage(float damage)
    {
        health -= damage;
        if (health <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
