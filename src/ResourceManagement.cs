/*
 * Holds the player's money, lives and round count, and keeps the three text fields in step with
 * them. Update ends a round once all bloons are sent and none remain: it advances the round, pays
 * income and can start the next round through SendManager. Buying a tower either deducts money or
 * briefly shows a no-money message. Lives at zero or below freeze time and show the death panel.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;


public class ResourceManagement : MonoBehaviour
{
    [Header("Resource Management")]
    [SerializeField] public float moneyAmount=650;
    [SerializeField] public int livesValue = 60;
    [SerializeField] public int roundsNumber;
    [SerializeField] public float roundsAddition = 1;
    [SerializeField] public float totalRoundsValue = 50;
    [SerializeField] public TextMeshProUGUI roundsText;
    [SerializeField] public TextMeshProUGUI moneyText;
    [SerializeField] public TextMeshProUGUI livesText;
    [SerializeField] public TextMeshProUGUI nomoneyTxt;
    [SerializeField] public float waitTime;
    /// <summary>
    /// This is the income paid per completed round, indexed by the number of rounds already paid.
    /// Rounds past the tenth keep paying the last entry.
    /// </summary>
    [SerializeField] public int[] roundssIncome = new int[] {121,137,138,175,164,163,182,200,199,314};
    [SerializeField] public bloon bloonScript;

    [SerializeField] public GameObject[] bloonPrefabs; // Array of bloon prefabs
    

    [SerializeField] public TowerDamage towerDamageScript;

    [SerializeField] public GameObject deathPanel;
    [SerializeField] public List<bloon> bloonsInRound = new List<bloon>();
    public bool isRoundEnded = false;
    public bool isAllBloonsSent = false;
    private int currentRoundIndex = 0; 
    public int roundTimeScale;
    public bool autoStart;


      
    public void Start(){
        UpdateUI();
        bloonScript.GetComponent<bloon>(); 
        roundTimeScale = 1;
        deathPanel.SetActive(false);


    }

    private void Update(){
        
        // isRoundEnded is set in the same step, so this block runs once per round until the flag
        // is set false again.
        if ((bloonsInRound.Count == 0) && isAllBloonsSent && !isRoundEnded){
        
        isRoundEnded = true;
        RoundsIncrement(); 
        IncomeGained();
        UpdateUI();
        }


        CheckLives();



    }

    public void RoundsIncrement(){
        // Any fast-forward goes back to normal speed at the end of each round.
        Time.timeScale = 1;
        roundsNumber += (int)roundsAddition;
        UpdateUI();
        Debug.Log("The number of rounds has increased successfully!");
        
        if (roundsNumber == totalRoundsValue){
            Debug.Log("The easy level ends here, time for the next Medium level");
        } 

        if(autoStart){
        GetComponent<SendManager>().StartRound();

        }


    }

    public void ReleaseBloons(int numberofBloons){
    StartCoroutine(SpawnBloons(numberofBloons));}
    
    private IEnumerator SpawnBloons(int numberofBloons){
        for (int i=0; i<numberofBloons; i++){
        // Prefabs are used in turn by index modulo the array length. With 3 prefabs, the fifth
        // spawn (i = 4) uses prefab 1.
        GameObject currentBloons = Instantiate(bloonPrefabs[i%bloonPrefabs.Length]);
        currentBloons.transform.position = PathContainer.pathPoints[0].position;
        currentBloons.GetComponent<bloon>().InitialiseBloon(bloon.Layer.pink, false, 0, 0,0);
        
        
            // Spawns are 3.5 seconds apart in scaled time, so fast-forward shortens the gap.
            yield return new WaitForSeconds(3.5f);
        }
            
    }



    public void TowerPurchasing(float towerPrice){
        // Money equal to the price is enough, and it leaves 0.
        if (moneyAmount >= towerPrice){
            moneyAmount = moneyAmount - towerPrice;
            UpdateUI();
            Debug.Log("Tower purchased successfully!");
            
        }else{ 
            nomoneyTxt.gameObject.SetActive(true);
            StartCoroutine(DisableTxt());
            Debug.Log("Not enough money!");
        }
    }

    public void IncreaseMoney(){
        moneyAmount = moneyAmount + 1;
        UpdateUI();

    }

    public void IncomeGained(){
        // Mathf.Min clamps the index. For example, at currentRoundIndex 12 the index is 9 and the
        // round pays 314.
        float gainedAmount = roundssIncome[Mathf.Min(currentRoundIndex, roundssIncome.Length - 1)];
        moneyAmount = moneyAmount + gainedAmount;
        currentRoundIndex++;
        UpdateUI();
        Debug.Log("The player has managed to pop a few bloons, earning money!");
    }


    private IEnumerator DisableTxt(){
        yield return new WaitForSeconds(waitTime);
        nomoneyTxt.gameObject.SetActive(false);


    } 

    public void UpdateUI(){
        roundsText.text = $"{roundsNumber} / {totalRoundsValue}";
        moneyText.text = "$" + moneyAmount;
        livesText.text = livesValue + "";
    }

    public void LivesDecrement(int damage){
    livesValue = livesValue - damage;
    UpdateUI();
    }

    private void CheckLives(){
        // This is checked every frame, so GameOver keeps setting timeScale to 0 while lives stay
        // at 0 or below.
        if (livesValue <= 0){
            GameOver();
        } 

    }

    private void GameOver(){
        Time.timeScale = 0;
        deathPanel.SetActive(true);
    }

}
