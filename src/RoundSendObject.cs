/*
 * Asset that describes one round as ordered groups of bloons, each with a layer, a count, a camo
 * flag and timing.
 */
using UnityEngine;

[CreateAssetMenu]
public class RoundSendObject : ScriptableObject
{
    [System.Serializable]
    public struct BloonSendGrouping
    {
        public bloon.Layer layer;
        public int amountOfBloons;
        public float startDelay; // delay before starting this group
        public float delayBetweenBloons;
        public bool isCamo;
    }

    public BloonSendGrouping[] bloonGroups;
}
