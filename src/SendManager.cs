/*
 * Sends each round's bloons and controls game speed. Space starts the next round when
 * ResourceManagement reports that the last one ended; otherwise it toggles the speed between 1x
 * and 2x. StartRound picks the round asset and runs SendGrouping, which spawns each group in turn
 * and finally sets isAllBloonsSent. Start finds the manager by the GameManager tag, so it must run
 * before any key press or StartRound call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SendManager : MonoBehaviour
{
    [SerializeField]
    private RoundSendObject[] allRounds;

    [SerializeField] 
    private int roundNumber = 0;

    [SerializeField]
    private GameObject bloonPrefab;

    [SerializeField]
    private GameObject moabPrefab;

    [SerializeField]
    private Transform startTransform;
    
    private ResourceManagement _resourceManagement;

    void Start()
    {
        _resourceManagement = GameObject.FindWithTag("GameManager").GetComponent<ResourceManagement>();
    }

    // Update is called once per frame
    void Update()
    {
        // At timeScale 0 the game is paused or over, and Space waits for it.
        if (Input.GetKeyDown(KeyCode.Space) && Time.timeScale != 0)
        {
            if (_resourceManagement.isRoundEnded)
            {
                print("send");
                StartRound();
            }
            else
            {
                // Toggles between 1 and 2; any other stored value becomes 1 on the next press.
                if (_resourceManagement.roundTimeScale == 1)
                {
                    _resourceManagement.roundTimeScale = 2;
                }
                else
                {
                    _resourceManagement.roundTimeScale = 1;
                }

                Time.timeScale = _resourceManagement.roundTimeScale;
            }
        }

        if (Input.GetKeyDown(KeyCode.I))
        {
            roundNumber++;
        }
    }

    public void StartRound()
    {
        if (!_resourceManagement.isRoundEnded)
            return;
        // speed up
        Time.timeScale = _resourceManagement.roundTimeScale;
        
        // store round variables
        _resourceManagement.isAllBloonsSent = false;
        _resourceManagement.isRoundEnded = false;
        // load round
        RoundSendObject roundObject = allRounds[_resourceManagement.roundsNumber - 1];

        StartCoroutine(SendGrouping(roundObject));
    }


    private IEnumerator SendGrouping(RoundSendObject roundBloons, int groupIndex = 0)
    {
        // Each call handles one group and then starts a new coroutine for the next index. When the
        // index equals the group count, which is at once for an empty round, the round is marked
        // as fully sent.
        if (groupIndex != roundBloons.bloonGroups.Length)
        {
            RoundSendObject.BloonSendGrouping sendGroup = roundBloons.bloonGroups[groupIndex];
            yield return new WaitForSeconds(sendGroup.startDelay);
            for (int i = 0; i < sendGroup.amountOfBloons; i++)
            {
                if (sendGroup.layer == bloon.Layer.moab)
                {
                    GameObject bloon = Instantiate(moabPrefab, startTransform.position, Quaternion.identity);
                    bloon.GetComponent<bloon>().InitialiseBloon(sendGroup.layer, sendGroup.isCamo);
                    // WaitForSeconds uses scaled time, so 2x speed halves every wait. Example:
                    // startDelay 1, three bloons, delay 0.5 spawns at 1, 1.5 and 2 s, and the next
                    // group's start delay begins at 2.5 s, because the last bloon also gets its
                    // wait.
                    yield return new WaitForSeconds(sendGroup.delayBetweenBloons);
                }
                else
                {
                    GameObject bloon = Instantiate(bloonPrefab, startTransform.position, Quaternion.identity);
                    bloon.GetComponent<bloon>().InitialiseBloon(sendGroup.layer, sendGroup.isCamo);
                    yield return new WaitForSeconds(sendGroup.delayBetweenBloons);
                }
                
            }

            StartCoroutine(SendGrouping(roundBloons, groupIndex + 1));
        }
        else
        {
            // all bloons sent
            _resourceManagement.isAllBloonsSent = true;
        }
    }
}
