/*
 * Holds the medium level's money, lives and round count and updates their text. It ends a round
 * once every bloon has been sent and the bloonsInRound list is empty; bloons add themselves to
 * that list and remove themselves from it. Ending a round advances the counter and then pays that
 * round's income, so the payment uses the newly selected index.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ResourcesMediumManagement : MonoBehaviour
{
    [SerializeField] public float moneyAmount = 650;
    [SerializeField] public int livesValue = 60;
    [SerializeField] public float roundsAddition = 1;
    [SerializeField] public float totalRoundsValue = 65;
    /// <summary>
    /// Income per round; rounds beyond the array's length reuse the last entry through the clamp in
    /// RoundsIncrement.
    /// </summary>
    [SerializeField] public int [] roundssIncome = {121, 137, 138, 175, 164, 163, 182, 200, 199, 314};

    [Header("Resource Management")]
    [SerializeField] public int roundsNumber;

    [SerializeField] public TextMeshProUGUI roundsText;
    [SerializeField] public TextMeshProUGUI moneyText;
    [SerializeField] public TextMeshProUGUI livesText;
    [SerializeField] public TextMeshProUGUI nomoneyTxt;

    [SerializeField] public float waitTime;

    [SerializeField] public BloonsMedium bloonScript;

    [SerializeField] public GameObject [] bloonPrefabs;

    [SerializeField] public TowerDamage towerDamageScript;

    [SerializeField] public List <BloonsMedium> bloonsInRound;

    /// <summary>
    /// isRoundEnded gates StartRound in SendMediumManager, and isAllBloonsSent is set by its
    /// sending coroutine after the last group.
    /// </summary>
    public bool isRoundEnded;
    public bool isAllBloonsSent;

    private int currentRoundIndex = 0;

    public void Start() {
        UpdateUI();
        bloonScript.GetComponent<BloonsMedium>();  
    }

    private void Update() {

        // All three conditions are needed: the list is also empty between spawns, and isRoundEnded
        // stops this block from running again every frame.
        if(bloonsInRound.Count == 0 && isAllBloonsSent && !isRoundEnded) {
            isRoundEnded = true;
            RoundsIncrement();
            IncomeGained();
            UpdateUI();
        }
    }

    public void RoundsIncrement() {
        roundsNumber = roundsNumber + (int) roundsAddition;
        UpdateUI();
        Debug.Log("The number of rounds has increased successfully!");

        if(roundsNumber <= totalRoundsValue) {
            // Example: roundsNumber 4 selects index 3 (175), and round 12 clamps to index 9 (314).
            // Past totalRoundsValue the index stays where it was.
            currentRoundIndex = Mathf.Clamp(roundsNumber - 1, 0, roundssIncome.Length - 1);
        }

        if(roundsNumber == totalRoundsValue) {
            Debug.Log("The easy level ends here, time for the next Medium level");
        }
    }

    public void ReleaseBloons(int numberofBloons) {  
        StartCoroutine(SpawnBloons(numberofBloons));
    }

    private IEnumerator SpawnBloons(int numberofBloons)
    {
        for (int i = 0; i < numberofBloons; i++)
        {
            // Cycles through the prefabs using i modulo their count; every spawn starts at the
            // first waypoint as a pink, 3.5 seconds apart.
            GameObject newBloon = Instantiate(bloonPrefabs[i % bloonPrefabs.Length]);
            newBloon.transform.position = PathContainerMedium.pathPointsinMedium[0].position;

            newBloon.GetComponent<BloonsMedium>().InitialiseBloon(BloonsMedium.Layer.pink);
            yield return new WaitForSeconds(3.5f);
        }
    }

    public void TowerPurchasing(float towerPrice) {
        if(moneyAmount >= towerPrice) {
            moneyAmount = moneyAmount - towerPrice;
            UpdateUI();
            Debug.Log("Tower purchased successfully!");
        } else {
            nomoneyTxt.gameObject.SetActive(true);
            // The warning hides again after waitTime seconds.
            StartCoroutine(DisableTxt());
            Debug.Log("Not enough money!");
        }
    }

    public void IncreaseMoney() {
        // Adds one unit for each popped layer, called from BloonsMedium.Hit.
        moneyAmount++;
        UpdateUI();
    }

    public void IncomeGained() {
        
        float income = roundssIncome[currentRoundIndex];
        moneyAmount = moneyAmount + income;
        UpdateUI();
        Debug.Log("The player has managed to pop a few bloons, earning money!");
    }


    private IEnumerator DisableTxt()
    {
        yield return new WaitForSeconds(waitTime);
        nomoneyTxt.gameObject.SetActive(false);
    }

    public void UpdateUI() {
        roundsText.text = string.Format("{0} / {1}", roundsNumber, totalRoundsValue);
        moneyText.text = "$" + moneyAmount.ToString();
        livesText.text = livesValue.ToString();
    }

    public void LivesDecrement(int damage) {
        livesValue = livesValue - damage;
        UpdateUI();
    }
}
