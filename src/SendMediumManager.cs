/*
 * Starts a round when StartRound is called, which the Space key does, once the resource manager
 * reports that the previous round ended. It then sends that round's groups one after another from
 * startTransform and flags the manager when the last group is out.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class SendMediumManager : MonoBehaviour
{
    [SerializeField] RoundSendObjectMedium [] allRounds;
    [SerializeField] int roundNumber;
    [SerializeField] GameObject bloonPrefab;
    [SerializeField] Transform startTransform;
    private ResourcesMediumManagement _resourceManagement;

    void Start()
    {
        _resourceManagement = GameObject.FindWithTag("GameManagerMedium").GetComponent<ResourcesMediumManagement>();
    }
    private void Update() {
        
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Debug.Log("send");
            StartRound();
        }

        if (Input.GetKeyDown(KeyCode.I))
        {
            roundNumber++;
        }
    }

    public void StartRound()
    {
        // Ignored mid-round. Both flags are cleared so that the manager's end-of-round check waits
        // for this round's bloons.
        if(!_resourceManagement.isRoundEnded) {
            return;
        }

        _resourceManagement.isAllBloonsSent = false;
        _resourceManagement.isRoundEnded = false;

        // Rounds are one-based: round 1 uses allRounds[0].
        RoundSendObjectMedium currentRoundBloons = allRounds[_resourceManagement.roundsNumber - 1];

        StartCoroutine(SendGrouping(currentRoundBloons));
    }

    /// <summary>
    /// Each group waits its startDelay only after the previous group's last spawn and delay, then
    /// the coroutine starts itself for the next index. An index equal to the group count ends the
    /// chain.
    /// </summary>
    private IEnumerator SendGrouping(RoundSendObjectMedium roundBloons, int groupIndex = 0)
    {
        if (groupIndex == roundBloons.bloonGroups.Length)
        {
            _resourceManagement.isAllBloonsSent = true;
            yield break;
        }

        RoundSendObjectMedium.BloonSendGrouping sendGroup = roundBloons.bloonGroups[groupIndex];
        yield return new WaitForSeconds(sendGroup.startDelay);

        for (int i = 0; i < sendGroup.amountOfBloons; i++)
        {
            Instantiate(bloonPrefab, startTransform.position, quaternion.identity).GetComponent<BloonsMedium>().InitialiseBloon(sendGroup.layer);
            yield return new WaitForSeconds(sendGroup.delayBetweenBloons);
        }

        StartCoroutine(SendGrouping(roundBloons, groupIndex + 1));
    }
}
