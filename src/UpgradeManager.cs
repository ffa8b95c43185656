/*
 * Drives the upgrade panel for whichever tower is selected. For each path it shows the next
 * upgrade with its price, affordability colour and image, lights the level indicators, and shows
 * details of upgrades already bought; buy and sell clicks are passed on to the Tower. Prices,
 * descriptions and sprites sit in dictionaries keyed by upgrade name, built in Awake, so names
 * returned by Tower must match those keys exactly. Flags kept per tower type record whether a path
 * has reached level 4 on some tower, and the panel uses the other path's flag to grey out a fourth
 * upgrade. selectedTower is the state every refresh reads, and Update redraws the panel each frame
 * while it is set; the class also manages the Blade Maelstrom ability button for Tack Shooters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class UpgradeManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first UpgradeManager to run Awake; any later one destroys its own GameObject.
    /// </summary>
    public static UpgradeManager Instance;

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
    /// <summary>
    /// Colour for bought level indicators; green and red mark the Buy text as affordable or not.
    /// </summary>
    private Color neonBlue = new Color(0, 0.8f, 1);
    private Color green = new Color(0, 1, 0);
    private Color red = new Color(1, 0, 0);

    // Upgrade level indicators
    public GameObject[] path1Levels;
    /// <summary>
    /// Both indicator arrays are indexed 0 to 3 by UpdateUpgradeLevels, so each needs at least four
    /// elements, each carrying an Image component.
    /// </summary>
    public GameObject[] path2Levels;

    // Description panels for each upgrade
    public GameObject upgradePanelPath1;
    public TMP_Text upgradeTextPath1;
    public GameObject upgradePanelPath2;
    public TMP_Text upgradeTextPath2;

    // Panels for bought upgrades
    public GameObject boughtPanelPath1;
    public TMP_Text boughtTextPath1;
    public GameObject boughtPanelPath2;
    public TMP_Text boughtTextPath2;

    // Images for the most recently bought upgrade
    public Image currentUpgradeImagePath1;
    public Image currentUpgradeImagePath2;
    public TMP_Text currentUpgradeTextPath1;
    public TMP_Text currentUpgradeTextPath2;

    // Money display
    public TMP_Text moneyText;

    /// <summary>
    /// Tower whose upgrades are on show; null when nothing is selected, which also stops the
    /// per-frame refresh in Update.
    /// </summary>
    private Tower selectedTower;
    public Button sellButton;
    /// <summary>
    /// Cached once in Awake; its moneyAmount decides whether each path's Buy text reads Buy or
    /// Can't Afford.
    /// </summary>
    private ResourceManagement resourceManager;

    /// <summary>
    /// Keyed by towerName: true while some tower of that type has path 1 at level 4. A missing key
    /// reads as false in IsPathMaxedForType.
    /// </summary>
    private Dictionary<string, bool> path1MaxedForTowerType = new Dictionary<string, bool>();
    private Dictionary<string, bool> path2MaxedForTowerType = new Dictionary<string, bool>();

    /// <summary>
    /// Price per upgrade name, filled in InitializeUpgradeData together with the description and
    /// sprite tables.
    /// </summary>
    public Dictionary<string, int> upgradePrices;
    private Dictionary<string, string> upgradeDescriptions;
    private Dictionary<string, Sprite> upgradeImages;

    private bool isSuperMonkeyFanClubAvailable = false;
    public Button superMonkeyButton;

    public Button bladeMaelstromButton; // Assign in the Inspector
    public Image bladeMaelstromFillImage; // Assign in the Inspector
    public TMP_Text cooldownText; // Assign in the Inspector

    /// <summary>
    /// The upgrade tables are built before anything else can refresh the panel, because
    /// UpdateUpgradePanel and the description methods read them as soon as a tower is selected. All
    /// description and bought panels start hidden, and the sell and ability buttons are wired here.
    /// </summary>
    private void Awake()
    {

        // Singleton pattern
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // FindObjectOfType returns the first active ResourceManagement in the scene, or null if
        // there is none.
        resourceManager = FindObjectOfType<ResourceManagement>();
        InitializeUpgradeData();

        // Hide upgradePanelPath1 and upgradePanelPath2 initially
        upgradePanelPath1.SetActive(false);
        upgradePanelPath2.SetActive(false);

        // Hide bought panels initially
        boughtPanelPath1.SetActive(false);
        boughtPanelPath2.SetActive(false);

        // Disable bought text initially
        boughtTextPath1.gameObject.SetActive(false);
        boughtTextPath2.gameObject.SetActive(false);
        // Hide the bought text initially
        currentUpgradeTextPath1.gameObject.SetActive(false);
        currentUpgradeTextPath2.gameObject.SetActive(false);

        // Sell clicks go straight to SellSelectedTower, which does nothing but log a warning when
        // no tower is selected.
        sellButton.onClick.AddListener(SellSelectedTower);
        bladeMaelstromButton.gameObject.SetActive(false); // Hide initially
        bladeMaelstromButton.onClick.AddListener(OnBladeMaelstromButtonClick);
    }

    /// <summary>
    /// Builds three tables keyed by the same sixteen upgrade names, four per path for the Dart
    /// Monkey and the Tack Shooter. Resources.Load returns null when no sprite exists at a path, so
    /// the image table can hold null sprites.
    /// </summary>
    private void InitializeUpgradeData()
    {
        // Initialize upgrade prices
        upgradePrices = new Dictionary<string, int>
        {
            { "Sharp Shots", 170 },
            { "Razor Sharp Shots", 240 },
            { "Spike-o-pult", 410 },
            { "Juggernaut", 3600 },
            { "Long Range Darts", 85 },
            { "Enhanced Eyesight", 100 },
            { "Triple Darts", 340 },
            { "Super Monkey Fan Club", 7500 },
            { "Faster Shooting", 150 },
            { "Even Faster Shooting", 300 },
            { "Tack Sprayer", 500 },
            { "Ring of Fire", 2200 },
            { "Extra Range Tacks", 150 },
            { "Super Range Tacks", 300 },
            { "Blade Shooter", 900 },
            { "Blade Maelstrom", 3000 }
        };

        // Initialize upgrade descriptions
        upgradeDescriptions = new Dictionary<string, string>
        {
            { "Sharp Shots", "Increases pierce to 3 (can pop three bloons per dart)." },
            { "Razor Sharp Shots", "Increases pierce to 5 (can pop five bloons per dart)." },
            { "Spike-o-pult", "Converts the Dart Monkey to shoot a large spiked ball with a pierce of 18." },
            { "Juggernaut", "Shoots a giant spiked ball with a pierce of 100 and can pop lead bloons." },
            { "Long Range Darts", "Increases range by 5 units." },
            { "Enhanced Eyesight", "Further increases range by 5 units and allows the Dart Monkey to detect and pop Camo bloons." },
            { "Triple Darts", "Shoots 3 darts simultaneously, each with a pierce of 1." },
            { "Super Monkey Fan Club", "Transforms up to 10 nearby Dart Monkeys into Super Monkeys for 15 seconds." },
            { "Faster Shooting", "Increases attack speed." },
            { "Even Faster Shooting", "Increases attack speed even further." },
            { "Tack Sprayer", "Shoots double the tacks with each attack." },
            { "Ring of Fire", "Shoots fire tacks that deal double damage." },
            { "Extra Range Tacks", "Tacks don't despawn so quickly and also have increased range." },
            { "Super Range Tacks", "Tacks don't despawn so quickly and also have increased range." },
            { "Blade Shooter", "Shoots blades instead of tacks, which deal more damage." },
            { "Blade Maelstrom", "Creates a spinning maelstrom of blades that deals continuous damage in an area." }
        };

        // Initialize upgrade images
        upgradeImages = new Dictionary<string, Sprite>
        {
            { "Sharp Shots", Resources.Load<Sprite>("DartMonkeyUpgrades/Path1Level1") },
            { "Razor Sharp Shots", Resources.Load<Sprite>("DartMonkeyUpgrades/Path1Level2") },
            { "Spike-o-pult", Resources.Load<Sprite>("DartMonkeyUpgrades/Path1Level3") },
            { "Juggernaut", Resources.Load<Sprite>("DartMonkeyUpgrades/Path1Level4") },
            { "Long Range Darts", Resources.Load<Sprite>("DartMonkeyUpgrades/Path2Level1") },
            { "Enhanced Eyesight", Resources.Load<Sprite>("DartMonkeyUpgrades/Path2Level2") },
            { "Triple Darts", Resources.Load<Sprite>("DartMonkeyUpgrades/Path2Level3") },
            { "Super Monkey Fan Club", Resources.Load<Sprite>("DartMonkeyUpgrades/Path2Level4") },
            { "Faster Shooting", Resources.Load<Sprite>("TackShooterUpgrades/Path1Level1") },
            { "Even Faster Shooting", Resources.Load<Sprite>("TackShooterUpgrades/Path1Level2") },
            { "Tack Sprayer", Resources.Load<Sprite>("TackShooterUpgrades/Path1Level3") },
            { "Ring of Fire", Resources.Load<Sprite>("TackShooterUpgrades/Path1Level4") },
            { "Extra Range Tacks", Resources.Load<Sprite>("TackShooterUpgrades/Path2Level1") },
            { "Super Range Tacks", Resources.Load<Sprite>("TackShooterUpgrades/Path2Level2") },
            { "Blade Shooter", Resources.Load<Sprite>("TackShooterUpgrades/Path2Level3") },
            { "Blade Maelstrom", Resources.Load<Sprite>("TackShooterUpgrades/Path2Level4") }
        };
    }

    /// <summary>
    /// Redrawing every frame lets the Buy and Can't Afford text follow the money amount as it
    /// changes during a round.
    /// </summary>
    void Update()
    {
        if (selectedTower != null)
        {
            UpdateUpgradePanel();
        }
    }

    /// <summary>
    /// The old tower's panel and range indicator are hidden before the new one's are shown, then
    /// the name, sprite, upgrade panel, sell price and pop count are refreshed. tower must not be
    /// null, since its members are used at once.
    /// </summary>
    public void SelectTower(Tower tower)
    {
        if (selectedTower != null)
        {
            selectedTower.DisplayUpgradePanel(false); // Hide the previously selected tower's panel
            selectedTower.HideRangeIndicator(); // Hide the range indicator
        }

        selectedTower = tower;
        selectedTower.DisplayUpgradePanel(true); // Show the selected tower's panel
        selectedTower.ShowRangeIndicator(); // Show the range indicator

        // Update upgrade UI
        towerNameText.text = selectedTower.towerName;
        towerImage.sprite = selectedTower.towerSprite;
        // Both next-upgrade images are re-enabled here; UpdateUpgradePanel hides them again for
        // any path that is maxed or blocked.
        path1UpgradeImage.gameObject.SetActive(true);
        path2UpgradeImage.gameObject.SetActive(true);

        UpdateUpgradePanel();
        UpdateSellButton();
        UpdatePopsText();
    }

    /// <summary>
    /// Clearing selectedTower stops the per-frame refresh; calling this with nothing selected does
    /// nothing.
    /// </summary>
    public void DeselectTower()
    {
        if (selectedTower != null)
        {
            selectedTower.DisplayUpgradePanel(false);
            selectedTower.HideRangeIndicator(); // Hide the range indicator
            selectedTower = null;
            sellButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Buys only when the Tower reports the path open and its own UpgradePath1 returns true; the
    /// panel and sell price are then refreshed.
    /// </summary>
    public void UpgradePath1()
    {
        if (selectedTower != null && selectedTower.CanUpgradePath("Path1"))
        {
            if (selectedTower.UpgradePath1())
            {
                // Level 4 is the top level, so reaching it raises the type flag that greys out the
                // fourth upgrade of the other path.
                if (selectedTower.path1Level == 4)
                {
                    SetMaxUpgradeReached(selectedTower, "Path1");
                }
                UpdateUpgradePanel();
                UpdateSellButton();
            }
        }
    }

    /// <summary>
    /// Path 2 counterpart of UpgradePath1.
    /// </summary>
    public void UpgradePath2()
    {
        if (selectedTower != null && selectedTower.CanUpgradePath("Path2"))
        {
            if (selectedTower.UpgradePath2())
            {
                if (selectedTower.path2Level == 4)
                {
                    SetMaxUpgradeReached(selectedTower, "Path2");
                    // Shows the ability button when a Tack Shooter's path 2 reaches level 4.
                    ActivateBladeMaelstromButton();
                }
                UpdateUpgradePanel();
                UpdateSellButton();
            }
        }
    }

    /// <summary>
    /// Cleanup after a sale: the type flags are recomputed without this tower, then the selection
    /// is cleared. A null tower is only logged.
    /// </summary>
    public void TowerSold(Tower tower)
    {
        if (tower == null)
        {
            Debug.LogWarning("Tower is null when trying to sell.");
            return;
        }

        ResetMaxUpgradeReached(tower);

        DeselectTower();
    }

    /// <summary>
    /// For each path, one of four displays is chosen in priority order: level 4 shows Max Upgrade
    /// Reached; a path blocked by the other path shows Max Upgrade; a path at level 3 whose other
    /// path is maxed on some tower of this type shows Another Path Maxed; otherwise the next
    /// upgrade is shown with price, affordability and sprite. The level indicators and bought
    /// images are refreshed at the end.
    /// </summary>
    private void UpdateUpgradePanel()
    {
        if (selectedTower == null)
        {
            return;
        }

        string path1Name = selectedTower.GetNextUpgradeName("Path1");
        string path2Name = selectedTower.GetNextUpgradeName("Path2");
        // Prices are looked up even for a maxed path; they are only shown in each path's last
        // branch.
        int path1Price = selectedTower.GetNextUpgradePrice(path1Name);
        int path2Price = selectedTower.GetNextUpgradePrice(path2Name);

        // Crosspath rule: once the other path is past level 2, this path stops at 2. Example: path
        // 1 at 2 with path 2 at 3 is blocked; path 1 at 1 with path 2 at 3 is not, so path 1 still
        // offers its second upgrade.
        bool isPath1CappedByPath2 = selectedTower.path1Level == 2 && selectedTower.path2Level > 2;
        bool isPath2CappedByPath1 = selectedTower.path2Level == 2 && selectedTower.path1Level > 2;
        // The names cross: path 1's check asks whether path 2 is maxed on any tower of this type,
        // and path 2's check asks about path 1.
        bool isAnotherPathMaxedPath1 = IsPathMaxedForType(selectedTower.towerName, "Path2");
        bool isAnotherPathMaxedPath2 = IsPathMaxedForType(selectedTower.towerName, "Path1");

        // Path 1
        if (selectedTower.path1Level == 4)
        {
            path1UpgradeName.text = "Max Upgrade Reached";
            path1UpgradePrice.text = "";
            path1BuyText.text = "Max Upgrade";
            path1BuyText.color = Color.gray;
            path1UpgradeImage.gameObject.SetActive(false);
        }
        else if (isPath1CappedByPath2)
        {
            path1UpgradeName.text = "Max Upgrade";
            path1UpgradePrice.text = ""; // Hide the price
            path1BuyText.text = "Cannot Upgrade";
            path1BuyText.color = Color.gray;
            path1UpgradeImage.gameObject.SetActive(false);
        }
        else if (isAnotherPathMaxedPath1 && selectedTower.path1Level == 3)
        {
            path1UpgradeName.text = "Another Path Maxed";
            path1UpgradePrice.text = ""; // Hide the price
            path1BuyText.text = "Cannot Upgrade";
            path1BuyText.color = Color.gray;
            path1UpgradeImage.gameObject.SetActive(false);
        }
        else
        {
            path1UpgradeName.text = path1Name;
            // A price of 0 or less shows no number, and the Buy test below then passes for any
            // money amount of at least that price.
            path1UpgradePrice.text = path1Price > 0 ? path1Price.ToString() : "";
            // Example: with 150 money and a price of 170 the text reads Can't Afford in red; at
            // 170 money it reads Buy in green, since the test is >=.
            path1BuyText.text = resourceManager.moneyAmount >= path1Price ? "Buy" : "Can't Afford";
            path1BuyText.color = resourceManager.moneyAmount >= path1Price ? green : red;
            // The ContainsKey check gives a null sprite for an unknown name instead of a
            // KeyNotFoundException.
            path1UpgradeImage.sprite = upgradeImages.ContainsKey(path1Name) ? upgradeImages[path1Name] : null;
            path1UpgradeImage.gameObject.SetActive(true);
        }

        // Path 2
        if (selectedTower.path2Level == 4)
        {
            // Path 2 repeats the four-way choice made for path 1, with the roles of the two paths
            // swapped.
            path2UpgradeName.text = "Max Upgrade Reached";
            path2UpgradePrice.text = "";
            path2BuyText.text = "Max Upgrade";
            path2BuyText.color = Color.gray;
            path2UpgradeImage.gameObject.SetActive(false);
        }
        else if (isPath2CappedByPath1)
        {
            path2UpgradeName.text = "Max Upgrade";
            path2UpgradePrice.text = ""; // Hide the price
            path2BuyText.text = "Cannot Upgrade";
            path2BuyText.color = Color.gray;
            path2UpgradeImage.gameObject.SetActive(false);
        }
        else if (isAnotherPathMaxedPath2 && selectedTower.path2Level == 3)
        {
            path2UpgradeName.text = "Another Path Maxed";
            path2UpgradePrice.text = ""; // Hide the price
            path2BuyText.text = "Cannot Upgrade";
            path2BuyText.color = Color.gray;
            path2UpgradeImage.gameObject.SetActive(false);
        }
        else
        {
            path2UpgradeName.text = path2Name;
            path2UpgradePrice.text = path2Price > 0 ? path2Price.ToString() : "";
            path2BuyText.text = resourceManager.moneyAmount >= path2Price ? "Buy" : "Can't Afford";
            path2BuyText.color = resourceManager.moneyAmount >= path2Price ? green : red;
            path2UpgradeImage.sprite = upgradeImages.ContainsKey(path2Name) ? upgradeImages[path2Name] : null;
            path2UpgradeImage.gameObject.SetActive(true);
        }

        // Both helpers read selectedTower without a null check and rely on the guard at the top of
        // this method.
        UpdateUpgradeLevels();
        UpdateCurrentUpgradeImages();
    }
    /// <summary>
    /// Lights index i when i is below the path level. Example: path1Level 2 colours indices 0 and 1
    /// neon blue and indices 2 and 3 grey.
    /// </summary>
    private void UpdateUpgradeLevels()
    {
        for (int i = 0; i < 4; i++)
        {
            Image path1Image = path1Levels[i].GetComponent<Image>();
            Image path2Image = path2Levels[i].GetComponent<Image>();

            // Highlight bought levels, grey out the rest
            path1Image.color = i < selectedTower.path1Level ? neonBlue : Color.gray;

            path2Image.color = i < selectedTower.path2Level ? neonBlue : Color.gray;
        }
    }

    /// <summary>
    /// Shows the sprite and Bought label of the latest upgrade on each path, and hides both for a
    /// path still at level 0.
    /// </summary>
    private void UpdateCurrentUpgradeImages()
    {
        // Path 1
        if (selectedTower.path1Level > 0)
        {
            string currentUpgradeName = selectedTower.GetCurrentUpgradeName("Path1");
            currentUpgradeImagePath1.sprite = upgradeImages.ContainsKey(currentUpgradeName) ? upgradeImages[currentUpgradeName] : null;
            currentUpgradeImagePath1.gameObject.SetActive(true);
            currentUpgradeTextPath1.text = "Bought";
            currentUpgradeTextPath1.gameObject.SetActive(true);
        }
        else
        {
            currentUpgradeImagePath1.gameObject.SetActive(false);
            currentUpgradeTextPath1.gameObject.SetActive(false);
        }

        // Path 2
        if (selectedTower.path2Level > 0)
        {
            string currentUpgradeName = selectedTower.GetCurrentUpgradeName("Path2");
            currentUpgradeImagePath2.sprite = upgradeImages.ContainsKey(currentUpgradeName) ? upgradeImages[currentUpgradeName] : null;
            currentUpgradeImagePath2.gameObject.SetActive(true);
            currentUpgradeTextPath2.text = "Bought";
            currentUpgradeTextPath2.gameObject.SetActive(true);
        }
        else
        {
            currentUpgradeImagePath2.gameObject.SetActive(false);
            currentUpgradeTextPath2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The text child is found with inactive children included, so the label is set even when the
    /// button is hidden; the button is then shown. With no selection it is hidden instead.
    /// </summary>
    void UpdateSellButton()
    {
        if (selectedTower != null)
        {
            int sellValue = selectedTower.CalculateSellValue();
            // Sell value is recomputed on selection and after each upgrade, not each frame.
            sellButton.GetComponentInChildren<TMP_Text>(true).text = "Sell: $" + sellValue;
            sellButton.gameObject.SetActive(true);
        }
        else
        {
            sellButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The type flags are recomputed while the tower is still in the scene and its levels can be
    /// read; only then does Tower.SellTower run. Afterwards the money display is refreshed and the
    /// ClickOutsideToHide panels switch from the upgrade view back to the round view.
    /// </summary>
    public void SellSelectedTower()
    {
        if (selectedTower != null)
        {

            ResetMaxUpgradeReached(selectedTower); // Reset max upgrade reached flags before selling

            selectedTower.SellTower();

            // Re-checked after SellTower so the deselect step runs only while a selection remains;
            // when it runs, TowerSold recomputes the flags a second time and clears the selection.
            if (selectedTower != null)
            {
                TowerSold(selectedTower); // Ensure TowerSold is called if selectedTower is not null
            }

            resourceManager.UpdateUI();
            // Both lines need a ClickOutsideToHide in the scene; otherwise the lookup returns null
            // and the field access throws.
            FindObjectOfType<ClickOutsideToHide>().roundUIPanel.SetActive(true);
            FindObjectOfType<ClickOutsideToHide>().upgradePanel.SetActive(false);
        }
        else
        {
            Debug.LogWarning("Selected tower is null when trying to sell.");
        }
    }

    // Methods to show and hide upgrade descriptions
    public void ShowUpgradeDescriptionPath1()
    {
        if (selectedTower != null)
        {
            string path1Name = selectedTower.GetNextUpgradeName("Path1");

            // The blocked message is shown for a name equal to Max Level, or when path 2 is past 2
            // and path 1 is at 2 or more; this is wider than the panel's block check, which needs
            // path 1 at exactly 2.
            if (path1Name == "Max Level" || (selectedTower.path2Level > 2 && selectedTower.path1Level >= 2))
            {
                upgradeTextPath1.text = "No further upgrades can be bought";
            }
            else
            {
                // Read by indexer, so a name missing from the description table throws
                // KeyNotFoundException.
                upgradeTextPath1.text = upgradeDescriptions[path1Name];
            }
            upgradePanelPath1.SetActive(true);
        }
    }

    /// <summary>
    /// Path 2 counterpart of ShowUpgradeDescriptionPath1, with the two levels swapped in the
    /// blocked test.
    /// </summary>
    public void ShowUpgradeDescriptionPath2()
    {
        if (selectedTower != null)
        {
            string path2Name = selectedTower.GetNextUpgradeName("Path2");

            if (path2Name == "Max Level" || (selectedTower.path1Level > 2 && selectedTower.path2Level >= 2))
            {
                upgradeTextPath2.text = "No further upgrades can be bought";
            }
            else
            {
                upgradeTextPath2.text = upgradeDescriptions[path2Name];
            }

            upgradePanelPath2.SetActive(true);
        }
    }

    public void HideUpgradeDescriptionPath1()
    {
        upgradePanelPath1.SetActive(false);
    }

    public void HideUpgradeDescriptionPath2()
    {
        upgradePanelPath2.SetActive(false);
    }

    /// <summary>
    /// Shows the description and sprite of the latest path 1 upgrade. Unlike the next-upgrade
    /// description, each key is checked first: an unknown name gets a fixed message and the image
    /// is hidden.
    /// </summary>
    public void ShowBoughtDescriptionPath1()
    {
        if (selectedTower != null)
        {
            string path1Name = selectedTower.GetCurrentUpgradeName("Path1");
            if (upgradeDescriptions.ContainsKey(path1Name))
            {
                boughtTextPath1.text = upgradeDescriptions[path1Name];
                Debug.Log("Showing description for Path 1 upgrade: " + path1Name);
                boughtPanelPath1.SetActive(true);
            }
            else
            {
                boughtTextPath1.text = "No description available for this upgrade.";
                Debug.Log("No description found for Path 1 upgrade: " + path1Name);
                boughtPanelPath1.SetActive(true);
            }

            // Update the image
            if (upgradeImages.ContainsKey(path1Name))
            {
                currentUpgradeImagePath1.sprite = upgradeImages[path1Name];
                currentUpgradeImagePath1.gameObject.SetActive(true);
            }
            else
            {
                currentUpgradeImagePath1.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Path 2 counterpart of ShowBoughtDescriptionPath1.
    /// </summary>
    public void ShowBoughtDescriptionPath2()
    {
        if (selectedTower != null)
        {
            string path2Name = selectedTower.GetCurrentUpgradeName("Path2");

            if (upgradeDescriptions.ContainsKey(path2Name))
            {
                boughtTextPath2.text = upgradeDescriptions[path2Name];
                Debug.Log("Showing description for Path 2 upgrade: " + path2Name);
                boughtPanelPath2.SetActive(true);
            }
            else
            {
                boughtTextPath2.text = "No description available for this upgrade.";
                Debug.Log("No description found for Path 2 upgrade: " + path2Name);
                boughtPanelPath2.SetActive(true);
            }

            // Update the image
            if (upgradeImages.ContainsKey(path2Name))
            {
                currentUpgradeImagePath2.sprite = upgradeImages[path2Name];
                currentUpgradeImagePath2.gameObject.SetActive(true);
            }
            else
            {
                currentUpgradeImagePath2.gameObject.SetActive(false);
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
    /// Within this class it is called only from SelectTower, so the pop count is not redrawn each
    /// frame while the same tower stays selected.
    /// </summary>
    public void UpdatePopsText()
    {
        if (selectedTower != null)
        {
            popsText.text = selectedTower.pops.ToString();
        }
    }

    /// <summary>
    /// Returns the Inspector reference as it is, which is null if it was never assigned.
    /// </summary>
    public Button GetSuperMonkeyButton()
    {
        return superMonkeyButton;
    }

    public TMP_Text GetCooldownText()
    {
        return cooldownText;
    }

    /// <summary>
    /// Raises a type flag only when the named path of this tower is actually at level 4; any other
    /// path string or level leaves both tables unchanged. Flags are never lowered here.
    /// </summary>
    public void SetMaxUpgradeReached(Tower tower, string path)
    {
        if (path == "Path1" && tower.path1Level == 4)
        {
            path1MaxedForTowerType[tower.towerName] = true;
        }
        else if (path == "Path2" && tower.path2Level == 4)
        {
            path2MaxedForTowerType[tower.towerName] = true;
        }
    }

    /// <summary>
    /// Clears the type flags for a tower that is leaving, unless another tower of its type is still
    /// maxed on that path.
    /// </summary>
    public void ResetMaxUpgradeReached(Tower tower)
    {
        // Example: two towers of the same name both have path 1 at 4; selling one clears the flag,
        // the scan below finds the other, and the flag is set back to true.
        if (tower.path1Level == 4)
        {
            path1MaxedForTowerType[tower.towerName] = false;
        }
        if (tower.path2Level == 4)
        {
            path2MaxedForTowerType[tower.towerName] = false;
        }

        // Check if any other towers still have max upgrades
        bool anyOtherTower1Maxed = false;
        bool anyOtherTower2Maxed = false;

        // FindObjectsOfType returns active objects only, so inactive towers are not counted; the
        // leaving tower is skipped by reference.
        foreach (var towerObj in FindObjectsOfType<Tower>())
        {
            if (towerObj != tower && towerObj.towerName == tower.towerName)
            {
                if (towerObj.path1Level == 4)
                {
                    anyOtherTower1Maxed = true;
                }
                if (towerObj.path2Level == 4)
                {
                    anyOtherTower2Maxed = true;
                }
            }
        }

        // Flags are only raised here, so a path the leaving tower had not maxed keeps whatever
        // flag it already had.
        if (anyOtherTower1Maxed)
        {
            path1MaxedForTowerType[tower.towerName] = true;
        }
        if (anyOtherTower2Maxed)
        {
            path2MaxedForTowerType[tower.towerName] = true;
        }
    }

    /// <summary>
    /// Unknown tower names and any path string other than Path1 or Path2 give false.
    /// </summary>
    public bool IsPathMaxedForType(string towerName, string path)
    {
        if (path == "Path1")
        {
            return path1MaxedForTowerType.ContainsKey(towerName) && path1MaxedForTowerType[towerName];
        }
        else if (path == "Path2")
        {
            return path2MaxedForTowerType.ContainsKey(towerName) && path2MaxedForTowerType[towerName];
        }
        return false;
    }
    /// <summary>
    /// Hides the button if one is assigned; nothing in this class shows it again.
    /// </summary>
    public void HideSuperMonkeyButton()
    {
        if (superMonkeyButton != null)
        {
            superMonkeyButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Acts only when the selection is a TackShooter; the button then stays non-interactable until
    /// EnableBladeMaelstromButton or ActivateBladeMaelstromButton turns it back on.
    /// </summary>
    private void OnBladeMaelstromButtonClick()
    {
        if (selectedTower is TackShooter tackShooter)
        {
            tackShooter.ActivateBladeMaelstrom(); // Call the method to activate Blade Maelstrom
            bladeMaelstromButton.interactable = false; // Make the button unclickable
        }
    }

    /// <summary>
    /// Shows the button and makes it clickable, but only while the current selection is a
    /// TackShooter and the button is assigned.
    /// </summary>
    public void EnableBladeMaelstromButton()
    {
        if (selectedTower is TackShooter && bladeMaelstromButton != null)
        {
            bladeMaelstromButton.gameObject.SetActive(true); // Show the button
            bladeMaelstromButton.interactable = true; // Make it clickable
        }
    }

    /// <summary>
    /// Locks the button and clears the cooldown text and fill, leaving the button visible; each
    /// reference is checked because it may be unassigned.
    /// </summary>
    public void DisableBladeMaelstromButton()
    {
        if (bladeMaelstromButton != null)
        {
            bladeMaelstromButton.interactable = false; // Make the button unclickable
        }
        if (cooldownText != null)
        {
            cooldownText.text = ""; // Clear the cooldown text
        }
        if (bladeMaelstromFillImage != null)
        {
            bladeMaelstromFillImage.fillAmount = 0; // Clear the fill image
        }
    }

    /// <summary>
    /// F1 keeps one decimal place: 3.456 is shown as Cooldown: 3.5s.
    /// </summary>
    public void UpdateCooldownText(float remainingTime)
    {
        if (cooldownText != null)
        {
            cooldownText.text = $"Cooldown: {remainingTime:F1}s"; // Update the text to show remaining time
        }
    }

    /// <summary>
    /// Unity clamps Image.fillAmount to the range 0 to 1, so progress is expected as a fraction.
    /// </summary>
    public void UpdateBladeMaelstromButtonFill(float fillAmount)
    {
        if (bladeMaelstromFillImage != null)
        {
            bladeMaelstromFillImage.fillAmount = fillAmount; // Update the button's fill to show cooldown progress
        }
    }

    /// <summary>
    /// Called from UpgradePath2 when path 2 reaches level 4; for a tower that is not a TackShooter
    /// the button stays as it was.
    /// </summary>
    private void ActivateBladeMaelstromButton()
    {
        if (selectedTower is TackShooter && bladeMaelstromButton != null)
        {
            bladeMaelstromButton.gameObject.SetActive(true);
            bladeMaelstromButton.interactable = true; // Ensure button is interactable
        }
    }
}
