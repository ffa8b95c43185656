/*
 * Publishes the Inspector waypoints as a static array in Awake, where bloons read them.
 */
using UnityEngine;

public class PathContainer : MonoBehaviour
{
    public static Transform[] pathPoints;
    public Transform[] allPoints;

    void Awake()
    {
        pathPoints = allPoints;
    }
}
