using UnityEngine;

public class Tower : MonoBehaviour
{
    public string towerName = "Tower";
    public float attackRange = 1f;
    public Sprite towerSprite;
    public GameObject upgradePanel; // Reference to the tower's upgrade panel, set by PlaceTower
    public int baseCost = 200;
    public int pops = 0;

    protected UpgradeManager upgradeManager; // Reference to the UpgradeManager, set by Start
    protected ClickOutsideToHide clickOutsideToHide;
    public int path1Level = 0; // Current upgrade level of path 1, set by UpgradePath()
    public int path2Level = 0; // Current upgrade level of path 2, set by UpgradePath()
    public RangeIndicator rangeIndicator; // REFERENCE TO RANGEINDICATOR SET IN INSPECTOR

    private int upgradeCostSpent = 0;
    public bool isPlaced = false;
    private ResourceManagement resourceManager; // Reference to the ResourceManager, set by Start

    protected virtual void Start()
    {
        // Looked up once at start; the cost and upgrade methods use these without null checks.
        upgradeManager = UnityEngine.Object.FindObjectOfType<UpgradeManager>();
        clickOutsideToHide = UnityEngine.Object.FindObjectOfType<ClickOutsideToHide>();
        resourceManager = UnityEngine.Object.FindObjectOfType<ResourceManagement>();

        if (rangeIndicator != null)
        {
            rangeIndicator.Initialize(this);
            // An unplaced tower shows its range while it is being positioned.
            if (!isPlaced) // Make sure they're actually visible
            {
                ShowRangeIndicator();
            }
        }
        else
        {
            Debug.LogWarning("Range indicator is not assigned.");
        }
    }

    /// <summary>
    /// Does nothing on a second call once placed; without enough money the tower object is removed.
    /// </summary>
    public void PlaceTower(GameObject panel) // Method to place a tower, paying its cost
    {
        if (!isPlaced && resourceManager.moneyAmount >= baseCost)
        {
            resourceManager.moneyAmount -= baseCost;
            resourceManager.UpdateUI();
            upgradePanel = panel; // Set the reference to the upgrade panel

            isPlaced = true;

            if (rangeIndicator != null)
            {
                rangeIndicator.UpdateRange();
                // Placement hides the preview circle; it reappears when the tower is clicked.
                HideRangeIndicator();
            }
        }
        else if (!isPlaced && resourceManager.moneyAmount < baseCost)
        {
            Debug.LogWarning("Not enough money to place tower!");
            Destroy(gameObject);
        }
    }

    private void OnMouseDown() // Runs when the tower is clicked
    {
        if (isPlaced)
        {
            clickOutsideToHide?.TowerClicked();

            if (upgradeManager != null)
            {
                upgradeManager.SelectTower(this);
            }
            else
            {
                Debug.LogWarning("UpgradeManager not found!");
            }

            ShowRangeIndicator();
        }
    }

    public void DisplayUpgradePanel(bool display) // Method to display the tower's upgrade panel
    {
        if (upgradePanel != null)
        {
            upgradePanel.SetActive(display); // Set the upgradePanel immediately

            if (display)
            {
                ShowRangeIndicator();
            }
            else
            {
                HideRangeIndicator();
            }
        }
        else
        {
            Debug.LogWarning("Upgrade panel not assigned.");
        }
    }

    public bool UpgradePath1()
    {
        return UpgradePath(ref path1Level, "Path1", ref path2Level);
    }

    public bool UpgradePath2()
    {
        return UpgradePath(ref path2Level, "Path2", ref path1Level);
    }

    private bool UpgradePath(ref int pathLevel, string pathName, ref int otherPathLevel) // Method to upgrade one path and check levels
    {
        // Level 4 is the last tier of a path.
        if (pathLevel >= 4) return false;

        // Once the other path is past level 2, this path cannot go beyond 2; with path 2 at 3,
        // path 1 stops at 2.
        if (otherPathLevel > 2 && pathLevel >= 2)
        {
            return false;
        }

        string upgradeName = GetNextUpgradeName(pathName); // Determine the name of the upgrade based on the current level of the path
        int upgradePrice = GetNextUpgradePrice(upgradeName);

        // On failure nothing changes: no money is taken and no level is gained.
        if (resourceManager.moneyAmount >= upgradePrice)
        {
            resourceManager.moneyAmount -= upgradePrice;
            resourceManager.UpdateUI();
            pathLevel++;
            // Tracked so the sale refunds upgrades as well as the base cost.
            upgradeCostSpent += upgradePrice;
            // The level is raised before ApplyUpgrade, so overrides see the new level.
            ApplyUpgrade(upgradeName);

            if (pathLevel == 4)
            {
                upgradeManager.SetMaxUpgradeReached(this, pathName);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool CanUpgradePath(string path)
    {
        if (path == "Path1")
        {
            if (path1Level >= 2 && path2Level > 2)
            {
                return path1Level < 2;
            }
            else
            {
                return path1Level < 4;
            }
        }
        else if (path == "Path2")
        {
            if (path2Level >= 2 && path1Level > 2)
            {
                return path2Level < 2;
            }
            else
            {
                return path2Level < 4;
            }
        }
        return false;
    }

    public virtual string GetNextUpgradeName(string path)
    {
        return "Max Level"; // Override this method in derived classes for specific monkeys
    }

    public virtual string GetCurrentUpgradeName(string path)
    {
        return "No Upgrade";
    }

    public int GetNextUpgradePrice(string upgradeName)
    {
        // "Max Level" is free, so a maxed path costs 0 in displays.
        if (upgradeName == "Max Level") return 0; // Max level reached

        Debug.Log("Trying to fetch upgrade price for: " + upgradeName);

        if (upgradeManager.upgradePrices.ContainsKey(upgradeName))
        {
            return upgradeManager.upgradePrices[upgradeName];
        }
        Debug.LogError("Upgrade price not found for: " + upgradeName);
        return 0;
    }

    public int CalculateSellValue()
    {
        // Refund is 70% of everything paid; base 200 plus 300 in upgrades sells for 350.
        return Mathf.RoundToInt((baseCost + upgradeCostSpent) * 0.7f);
    }

    public void SellTower() // Method to sell the tower
    {
        int sellValue = CalculateSellValue();
        resourceManager.moneyAmount += sellValue; // Refund player
        resourceManager.UpdateUI();
        upgradeManager.ResetMaxUpgradeReached(this);
        upgradeManager.DeselectTower();
        upgradeManager.TowerSold(this);
        Destroy(gameObject);
    }

    protected virtual void ApplyUpgrade(string upgradeName)
    {
        UpdateRangeIndicator();
    }

    protected void UpdateRangeIndicator() // For updating range after upgrading
    {
        if (rangeIndicator != null)
        {
            rangeIndicator.UpdateRange();
        }
        else
        {
            Debug.LogWarning("Range indicator is not assigned.");
        }
    }

    public void ShowRangeIndicator()
    {
        rangeIndicator?.Show();
    }

    public void HideRangeIndicator()
    {
        // An unplaced tower keeps its circle visible.
        if (isPlaced)
        {
            rangeIndicator?.Hide();
        }
    }

    public void AddPop()
    {
        pops++;
        upgradeManager?.UpdatePopsText();
    }
}
