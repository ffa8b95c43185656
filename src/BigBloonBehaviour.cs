/*
 * Releases a big bloon's contents when it pops. Popped spawns bloonsInside ceramic bloons at its
 * position, passes on overflow damage and path progress, then drops the big bloon from the round
 * list and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigBloonBehaviour : MonoBehaviour
{
    public GameObject bloonObject;
    public int layerHealth;
    public int bloonsInside;
    public float speed;

    public void Popped(int overflowDamage, int pathPoint)
    { 
        for (int i = 0; i < bloonsInside; i++)
        {
            GameObject newBloon = Instantiate(bloonObject, transform.position, Quaternion.identity);
            // Index i spaces the children 0.2 units apart along the path.
            newBloon.GetComponent<bloon>().InitialiseBloon(bloon.Layer.ceramic, false, overflowDamage, pathPoint, i);
        }
        GameObject.FindWithTag("GameManager").GetComponent<ResourceManagement>().bloonsInRound.Remove(this.GetComponent<bloon>());
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
