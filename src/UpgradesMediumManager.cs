/*
 * Runs the upgrade side panel for one selected tower at a time. SelectTower makes a TowerMedium
 * current, shows its range and fills the panel. The upgrade buttons ask that tower to buy the next
 * upgrade on a path and, on success, redraw the panel and the sell price. Upgrade names returned
 * by the tower are the keys into the description and image tables, and the name "Max Level" marks
 * a finished path. Awake builds the tables; Start loads the images, hides the detail panels and
 * wires the sell button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradesMediumManager : MonoBehaviour
{
    public TMP_Text towerNameText;
    public Image towerImage;
    public TMP_Text popsText;
    public TMP_Text path1UpgradeName;
    public TMP_Text path1UpgradePrice;
    public TMP_Text path1BuyText;
    public Image path1UpgradeImage;
    public TMP_Text path2UpgradeName;
    public TMP_Text path2UpgradePrice;
    public TMP_Text path2BuyText;
    public Image path2UpgradeImage;
    public GameObject[] path1Levels;
    public GameObject[] path2Levels;
    public GameObject upgradePanelPath1;
    public TMP_Text upgradeTextPath1;
    public GameObject upgradePanelPath2;
    public TMP_Text upgradeTextPath2;
    public GameObject boughtPanelPath1;
    public TMP_Text boughtTextPath1;
    public GameObject boughtPanelPath2;
    public TMP_Text boughtTextPath2;
    public Image currentUpgradeImagePath1;
    public Image currentUpgradeImagePath2;
    public TMP_Text currentUpgradeTextPath1;
    public TMP_Text currentUpgradeTextPath2;
    public TMP_Text moneyText;
    public Button sellButton;

    /// <summary>
    /// The tower the panel shows, or null. Each public method checks it, and the level and image
    /// helpers rely on UpdateUpgradePanel having checked it.
    /// </summary>
    private TowerMedium selectedTower;
    private ResourcesMediumManagement resourceManagerMedium;
    /// <summary>
    /// Costs by upgrade name; this class shows the prices the tower returns instead.
    /// </summary>
    public Dictionary<string, int> upgradePrices; 
    /// <summary>
    /// Keys must match the names the tower returns, or the path description indexers throw.
    /// </summary>
    private Dictionary<string, string> upgradeDescriptions;
    /// <summary>
    /// Created in Awake and filled in Start. If a Resources asset is missing, Resources.Load
    /// returns null and that key holds a null sprite.
    /// </summary>
    private Dictionary<string, Sprite> upgradeImages;

    /// <summary>
    /// Colour of the level pips already bought.
    /// </summary>
    Color neonBlue = new Color(0f, 0.8f, 1f);


    /// <summary>
    /// Buy text colours for an affordable and an unaffordable upgrade.
    /// </summary>
    Color green = new Color(0f, 1f, 0f);
    Color red = new Color(1f, 0f, 0f);

    void Awake()
    {
        // Gives access to the money amount that affordability is checked against.
        resourceManagerMedium = FindObjectOfType<ResourcesMediumManagement>();

        upgradePrices = new Dictionary<string, int>
        {
            { "Sharp Shots", 170 },
            { "Razor Sharp Shots", 240 },
            { "Spike-o-pult", 410 },
            { "Juggernaut", 3600 },
            { "Long Range Darts", 85 },
            { "Enhanced Eyesight", 100 },
            { "Triple Darts", 340 },
            { "Super Monkey Fan Club", 7500 }
        };

        upgradeDescriptions = new Dictionary<string, string>
        {
            { "Sharp Shots", "Increases pierce to 3 (can pop three bloons per dart)." },
            { "Razor Sharp Shots", "Increases pierce to 5 (can pop five bloons per dart)." },
            { "Spike-o-pult", "Converts the Dart Monkey to shoot a large spiked ball with a pierce of 18." },
            { "Juggernaut", "Shoots a giant spiked ball with a pierce of 100 and can pop lead bloons." },
            { "Long Range Darts", "Increases range by 5 units." },
            { "Enhanced Eyesight", "Further increases range by 5 units and allows the Dart Monkey to detect and pop Camo bloons." },
            { "Triple Darts", "Shoots 3 darts simultaneously, each with a pierce of 1." },
            { "Super Monkey Fan Club", "Transforms up to 10 nearby Dart Monkeys into Super Monkeys for 15 seconds." }
        };

        upgradeImages = new Dictionary<string, Sprite>();
    }

    void Start()
    {
        // Each path's four upgrades map in order to the Level1 to Level4 assets of that path.
        upgradeImages["Sharp Shots"] = Resources.Load<Sprite>("DartMonkeyUpgrades/Path1Level1");
        upgradeImages["Razor Sharp Shots"] = Resources.Load<Sprite>("DartMonkeyUpgrades/Path1Level2");
        upgradeImages["Spike-o-pult"] = Resources.Load<Sprite>("DartMonkeyUpgrades/Path1Level3");
        upgradeImages["Juggernaut"] = Resources.Load<Sprite>("DartMonkeyUpgrades/Path1Level4");
        upgradeImages["Long Range Darts"] = Resources.Load<Sprite>("DartMonkeyUpgrades/Path2Level1");
        upgradeImages["Enhanced Eyesight"] = Resources.Load<Sprite>("DartMonkeyUpgrades/Path2Level2");
        upgradeImages["Triple Darts"] = Resources.Load<Sprite>("DartMonkeyUpgrades/Path2Level3");
        upgradeImages["Super Monkey Fan Club"] = Resources.Load<Sprite>("DartMonkeyUpgrades/Path2Level4");

        // The detail panels start hidden and are opened by the Show methods.
        upgradePanelPath1.SetActive(false);
        upgradePanelPath2.SetActive(false);
        boughtPanelPath1.SetActive(false);
        boughtPanelPath2.SetActive(false);
        boughtTextPath1.gameObject.SetActive(false);
        boughtTextPath2.gameObject.SetActive(false);
        currentUpgradeTextPath1.gameObject.SetActive(false);
        currentUpgradeTextPath2.gameObject.SetActive(false);
        // The sell button's listener is added in code, not in the Inspector.
        sellButton.onClick.AddListener(SellSelectedTower);
    }

    public void SelectTower(TowerMedium tower)
    {
        // Hides the previous tower's panel and range, so only one is shown at a time.
        if (selectedTower != null)
        {
            selectedTower.DisplayUpgradePanel(false);
            selectedTower.HideRangeIndicator();
        }

        // tower must not be null, since it is dereferenced at once.
        selectedTower = tower;
        selectedTower.DisplayUpgradePanel(true);
        selectedTower.ShowRangeIndicator();

        towerNameText.text = selectedTower.towerName;
        towerImage.sprite = selectedTower.towerSprite;
        UpdateUpgradePanel();
        UpdateSellButton();
    }

    /// <summary>
    /// Does nothing when no tower is selected; otherwise it hides that tower's visuals and the sell
    /// button.
    /// </summary>
    public void DeselectTower()
    {
        if (selectedTower != null)
        {
            selectedTower.DisplayUpgradePanel(false);
            selectedTower.HideRangeIndicator();
            selectedTower = null;
            sellButton.gameObject.SetActive(false);
        }
    }

    public void UpgradePath1()
    {
        // The tower decides whether the purchase goes through. The panel and sell price are
        // redrawn only on success, so a failed buy leaves the display as it was.
        if (selectedTower != null && selectedTower.UpgradePath1())
        {
            boughtTextPath1.gameObject.SetActive(true);
            boughtTextPath1.text = "Bought";
            UpdateUpgradePanel();
            UpdateSellButton();
        }
    }

    public void UpgradePath2()
    {
        // Mirrors UpgradePath1 for the second path.
        if (selectedTower != null && selectedTower.UpgradePath2())
        {
            boughtTextPath2.gameObject.SetActive(true);
            boughtTextPath2.text = "Bought";
            UpdateUpgradePanel();
            UpdateSellButton();
        }
    }

    void Update()
    {
        if (selectedTower != null)
        {
            // Pops are copied every frame while a tower is selected.
            popsText.text = selectedTower.pops.ToString();
        }
    }

    private void UpdateUpgradePanel()
    {
        if (selectedTower == null) return;

        string nextPath1UpgradeName = selectedTower.GetNextUpgradeName("Path1");
        string nextPath2UpgradeName = selectedTower.GetNextUpgradeName("Path2");
        int nextPath1UpgradePrice = selectedTower.GetNextUpgradePrice("Path1");
        int nextPath2UpgradePrice = selectedTower.GetNextUpgradePrice("Path2");

        path1UpgradeName.text = nextPath1UpgradeName;
        // At "Max Level" the price is blanked and the buy text turns grey. Otherwise money is
        // compared with the price at the moment of this call; for example, 150 money against a
        // price of 170 shows a red "Can't Afford".
        path1UpgradePrice.text = nextPath1UpgradeName == "Max Level" ? "" : nextPath1UpgradePrice.ToString();
        path1BuyText.text = nextPath1UpgradeName == "Max Level" ? "Max Level" : (resourceManagerMedium.moneyAmount >= nextPath1UpgradePrice ? "Buy" : "Can't Afford");
        path1BuyText.color = nextPath1UpgradeName == "Max Level" ? Color.gray : (resourceManagerMedium.moneyAmount >= nextPath1UpgradePrice ? green : red);
        // Names with no image, such as "Max Level", clear the sprite.
        path1UpgradeImage.sprite = upgradeImages.ContainsKey(nextPath1UpgradeName) ? upgradeImages[nextPath1UpgradeName] : null;

        path2UpgradeName.text = nextPath2UpgradeName;
        path2UpgradePrice.text = nextPath2UpgradeName == "Max Level" ? "" : nextPath2UpgradePrice.ToString();
        path2BuyText.text = nextPath2UpgradeName == "Max Level" ? "Max Level" : (resourceManagerMedium.moneyAmount >= nextPath2UpgradePrice ? "Buy" : "Can't Afford");
        path2BuyText.color = nextPath2UpgradeName == "Max Level" ? Color.gray : (resourceManagerMedium.moneyAmount >= nextPath2UpgradePrice ? green : red);
        path2UpgradeImage.sprite = upgradeImages.ContainsKey(nextPath2UpgradeName) ? upgradeImages[nextPath2UpgradeName] : null;

        // A path closes once the other path is past level 2 and this one has reached 2, which caps
        // a tower at 3 on one path and 2 on the other. Example: path2 at 3 with path1 at 2 closes
        // path1, while path2 at 3 with path1 at 1 keeps it open.
        bool closePath1 = selectedTower.path2Level > 2 && selectedTower.path1Level >= 2;
        bool closePath2 = selectedTower.path1Level > 2 && selectedTower.path2Level >= 2;
        // Level 4 also closes the path. This block runs after the texts above were set, so it
        // overwrites them.
        if (closePath1 || selectedTower.path1Level >= 4)
        {
            path1UpgradeName.text = "Upgrade Path Closed";
            path1UpgradePrice.text = "";
            path1BuyText.gameObject.SetActive(false);
            path1UpgradeImage.color = Color.gray;
            // The buy button is the parent of the name text.
            path1UpgradeName.transform.parent.GetComponent<Button>().interactable = false;
        }
        else
        {
            path1BuyText.gameObject.SetActive(true);
            path1UpgradeImage.color = Color.white;
            path1UpgradeName.transform.parent.GetComponent<Button>().interactable = true;
        }

        if (closePath2 || selectedTower.path2Level >= 4)
        {
            path2UpgradeName.text = "Upgrade Path Closed";
            path2UpgradePrice.text = "";
            path2BuyText.gameObject.SetActive(false);
            path2UpgradeImage.color = Color.gray;
            path2UpgradeName.transform.parent.GetComponent<Button>().interactable = false;
        }
        else
        {
            path2BuyText.gameObject.SetActive(true);
            path2UpgradeImage.color = Color.white;
            path2UpgradeName.transform.parent.GetComponent<Button>().interactable = true;
        }

        // The pips and the current upgrade images are redrawn after the path states.
        UpdateUpgradeLevels();
        UpdateCurrentUpgradeImages();
    }

    private void UpdateUpgradeLevels()
    {
        // Four pips per path, so both arrays need at least four entries, each with an Image.
        // Example: level 2 lights pips 0 and 1 and greys pips 2 and 3.
        for (int i = 0; i < 4; i++)
        {
            path1Levels[i].GetComponent<Image>().color = i < selectedTower.path1Level ? neonBlue : Color.gray;
            path2Levels[i].GetComponent<Image>().color = i < selectedTower.path2Level ? neonBlue : Color.gray;
        }
    }

    private void UpdateCurrentUpgradeImages()
    {
        // The latest bought upgrade appears only from level 1 up; at level 0 its image and text
        // are hidden.
        if (selectedTower.path1Level > 0)
        {
            string path1UpgradeName = selectedTower.GetCurrentUpgradeName("Path1");
            currentUpgradeImagePath1.sprite = upgradeImages.ContainsKey(path1UpgradeName) ? upgradeImages[path1UpgradeName] : null;
            currentUpgradeImagePath1.gameObject.SetActive(true);
            currentUpgradeTextPath1.text = path1UpgradeName;
            currentUpgradeTextPath1.gameObject.SetActive(true);
        }
        else
        {
            currentUpgradeImagePath1.gameObject.SetActive(false);
            currentUpgradeTextPath1.gameObject.SetActive(false);
        }

        if (selectedTower.path2Level > 0)
        {
            string path2UpgradeName = selectedTower.GetCurrentUpgradeName("Path2");
            currentUpgradeImagePath2.sprite = upgradeImages.ContainsKey(path2UpgradeName) ? upgradeImages[path2UpgradeName] : null;
            currentUpgradeImagePath2.gameObject.SetActive(true);
            currentUpgradeTextPath2.text = path2UpgradeName;
            currentUpgradeTextPath2.gameObject.SetActive(true);
        }
        else
        {
            currentUpgradeImagePath2.gameObject.SetActive(false);
            currentUpgradeTextPath2.gameObject.SetActive(false);
        }
    }


    private void UpdateSellButton()
    {
        if (selectedTower != null)
        {
            int sellValue = selectedTower.CalculateSellValue();
            // The true argument also finds the label when it is inactive.
            sellButton.GetComponentInChildren<TMP_Text>(true).text = "Sell: $" + sellValue;
            sellButton.gameObject.SetActive(true);
        }
        else
        {
            sellButton.gameObject.SetActive(false);
        }
    }

    public void SellSelectedTower()
    {
        if (selectedTower != null)
        {
            // The tower handles its own sale, and the money display is refreshed afterwards.
            selectedTower.SellTower();
            resourceManagerMedium.UpdateUI();
        }
    }

    public void ShowUpgradeDescriptionPath1()
    {
        if (selectedTower != null)
        {
            string nextUpgradeName = selectedTower.GetNextUpgradeName("Path1");
            // Same closing rule as in UpdateUpgradePanel, for path 1.
            if (nextUpgradeName == "Max Level" || (selectedTower.path2Level > 2 && selectedTower.path1Level >= 2))
            {
                upgradeTextPath1.text = "No further upgrades can be bought";
            }
            else
            {
                // Any other name must be a key in upgradeDescriptions, or the indexer throws
                // KeyNotFoundException.
                upgradeTextPath1.text = upgradeDescriptions[nextUpgradeName];
            }
            upgradePanelPath1.SetActive(true);
        }
    }

    public void ShowUpgradeDescriptionPath2()
    {
        if (selectedTower != null)
        {
            string nextUpgradeName = selectedTower.GetNextUpgradeName("Path2");
            // Same closing rule, mirrored for path 2.
            if (nextUpgradeName == "Max Level" || (selectedTower.path1Level > 2 && selectedTower.path2Level >= 2))
            {
                upgradeTextPath2.text = "No further upgrades can be bought";
            }
            else
            {
                upgradeTextPath2.text = upgradeDescriptions[nextUpgradeName];
            }
            upgradePanelPath2.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the panel without checking the selection.
    /// </summary>
    public void HideUpgradeDescriptionPath1()
    {
        upgradePanelPath1.SetActive(false);
    }

    public void HideUpgradeDescriptionPath2()
    {
        upgradePanelPath2.SetActive(false);
    }


    public void ShowBoughtDescriptionPath1()
    {
        if (selectedTower != null)
        {
            string currentUpgradeName = selectedTower.GetCurrentUpgradeName("Path1");
            // ContainsKey keeps the panel hidden for a name that has no description.
            if (upgradeDescriptions.ContainsKey(currentUpgradeName))
            {
                boughtTextPath1.text = upgradeDescriptions[currentUpgradeName];
                boughtPanelPath1.SetActive(true);
            }
        }
    }

    public void ShowBoughtDescriptionPath2()
    {
        if (selectedTower != null)
        {
            string currentUpgradeName = selectedTower.GetCurrentUpgradeName("Path2");
            if (upgradeDescriptions.ContainsKey(currentUpgradeName))
            {
                boughtTextPath2.text = upgradeDescriptions[currentUpgradeName];
                boughtPanelPath2.SetActive(true);
            }
        }
    }

    public void HideBoughtDescriptionPath1()
    {
        boughtPanelPath1.SetActive(false);
    }

    public void HideBoughtDescriptionPath2()
    {
        boughtPanelPath2.SetActive(false);
    }
    /// <summary>
    /// Same refresh as in Update, callable at any time.
    /// </summary>
    public void UpdatePopsText()
    {
        if (selectedTower != null)
        {
            popsText.text = selectedTower.pops.ToString();
        }
    }
}
