/*
 * Copies the inspector waypoints into a static array in Awake, shared by every bloon.
 */
using UnityEngine;


public class PathContainerMedium : MonoBehaviour
{
    public static Transform[] pathPointsinMedium;
    public Transform[] allPoints;

    private void Awake() {
        pathPointsinMedium = allPoints;
    }
}
