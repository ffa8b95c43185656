/*
 * Asset describing one round as groups of same-layer bloons, each with an initial wait and a
 * spacing between spawns.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "NewRoundSendObjectMedium", menuName = "ScriptableObjects/RoundSendObjectMedium", order = 1)]
public class RoundSendObjectMedium : ScriptableObject
{
    [Serializable] 
    public struct BloonSendGrouping
    {
        public BloonsMedium.Layer layer;
        public int amountOfBloons;
        public float startDelay;
        public float delayBetweenBloons;
    }

    public BloonSendGrouping [] bloonGroups;
}
