/*
 * Holds one tower's state: its purchase, two upgrade paths of four levels each, money spent, pop
 * count and range display. Start looks up the upgrade, click-outside and resource managers in the
 * scene. The purchase, upgrade and sell methods all read and change the shared money on the
 * resource manager and refresh its UI. Clicking a placed tower hands it to the upgrade manager.
 * Upgrade names are looked up by path and level, and prices come from the upgrade manager's table,
 * keyed by name.
 */
using UnityEngine;

public class TowerMedium : MonoBehaviour
{
    public string towerName = "Dart Monkey";
    public Sprite towerSprite;
    public float attackRange = 1f;
    /// <summary>
    /// Running total of upgrade prices paid, added to baseCost when working out the sell value.
    /// </summary>
    private int upgradeCostSpent = 0;
    public GameObject upgradePanel;
    public bool isPlaced = false;
    public int pops = 0;
    public int baseCost = 200;

    protected UpgradesMediumManager upgradeManagerMedium;
    protected ClickingOutsideMedium clickOutsideToHide;
    // Upgrade Paths
    public int path1Level = 0; 
    public int path2Level = 0; 

    private ResourcesMediumManagement resourceManagerMedium;

    public RangeMediumIndicator rangeIndicator;

    protected virtual void Start()
    {
        upgradeManagerMedium = FindObjectOfType<UpgradesMediumManager>();
        clickOutsideToHide = FindObjectOfType<ClickingOutsideMedium>();
        resourceManagerMedium = FindObjectOfType<ResourcesMediumManagement>();

        
        if (rangeIndicator != null)
        {
            rangeIndicator.UpdateRange(); 
        }
        else
        {
            Debug.LogWarning("Range indicator is not assigned.");
        }
    }

    public void PlaceTower(GameObject panel)
    {
        // Only an unplaced tower is charged; once isPlaced is true, further calls do nothing.
        if (!isPlaced && resourceManagerMedium.moneyAmount >= baseCost)
        {
            resourceManagerMedium.moneyAmount -= baseCost;
            resourceManagerMedium.UpdateUI();
            upgradePanel = panel;
            isPlaced = true;
            
            if (rangeIndicator != null)
            {
                rangeIndicator.UpdateRange(); 
            }
        }
        else if (!isPlaced && resourceManagerMedium.moneyAmount < baseCost)
        {
            Debug.LogWarning("Not enough money to place tower!");
            // A tower the player cannot afford removes itself instead of staying on the map.
            Destroy(gameObject);
        }
    }

    private void OnMouseDown()
    {
        // Clicks on a tower that has not been placed yet are ignored.
        if (isPlaced)
        {
           
            if (clickOutsideToHide != null)
            {
                clickOutsideToHide.TowerClicked();
            }
            else
            {
                Debug.LogWarning("ClickOutsideToHide not found!");
            }

            if (upgradeManagerMedium != null)
            {
                upgradeManagerMedium.SelectTower(this); 
            }
            else
            {
                Debug.LogWarning("UpgradeManager not found!");
            }

           
            ShowRangeIndicator();
        }
    }

    public void DisplayUpgradePanel(bool display)
    {
        if (upgradePanel != null)
        {
            upgradePanel.SetActive(display);

            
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
        // Each path stops at level 4, and once one path passes level 2 the other is held at 2. For
        // example, with path2Level at 3, path1 can reach level 2 but not 3.
        if (path1Level >= 4 || (path2Level > 2 && path1Level >= 2))
        {
            return false; 
        }

        // Name and price are read before the level goes up, so they describe the upgrade being
        // bought.
        string upgradeName = GetNextUpgradeName("Path1");
        int upgradePrice = GetNextUpgradePrice("Path1");

        if (resourceManagerMedium.moneyAmount >= upgradePrice)
        {
            resourceManagerMedium.moneyAmount -= upgradePrice;
            resourceManagerMedium.UpdateUI();
            path1Level++;
            upgradeCostSpent += upgradePrice;
            ApplyUpgrade(upgradeName);
            return true;
        }

        return false;
    }

    public bool UpgradePath2()
    {
        // Mirror of the path 1 rule: a path1Level above 2 holds this path at level 2.
        if (path2Level >= 4 || (path1Level > 2 && path2Level >= 2))
        {
            return false; 
        }

        string upgradeName = GetNextUpgradeName("Path2");
        int upgradePrice = GetNextUpgradePrice("Path2");

        if (resourceManagerMedium.moneyAmount >= upgradePrice)
        {
            resourceManagerMedium.moneyAmount -= upgradePrice;
            resourceManagerMedium.UpdateUI();
            path2Level++;
            upgradeCostSpent += upgradePrice;
            ApplyUpgrade(upgradeName);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the upgrade the path's current level leads to. Path1 at level 0 gives Sharp Shots,
    /// while level 4 or any unknown path gives Max Level.
    /// </summary>
    public string GetNextUpgradeName(string path)
    {
        if (path == "Path1")
        {
            switch (path1Level)
            {
                case 0: return "Sharp Shots";
                case 1: return "Razor Sharp Shots";
                case 2: return "Spike-o-pult";
                case 3: return "Juggernaut";
                default: return "Max Level";
            }
        }
        else if (path == "Path2")
        {
            switch (path2Level)
            {
                case 0: return "Long Range Darts";
                case 1: return "Enhanced Eyesight";
                case 2: return "Triple Darts";
                case 3: return "Super Monkey Fan Club";
                default: return "Max Level";
            }
        }

        return "Max Level";
    }

    /// <summary>
    /// Returns the upgrade already owned at the current level, one step behind GetNextUpgradeName.
    /// Path1 at level 1 gives Sharp Shots, and level 0 gives No Upgrade.
    /// </summary>
    public string GetCurrentUpgradeName(string path)
    {
        if (path == "Path1")
        {
            switch (path1Level)
            {
                case 1: return "Sharp Shots";
                case 2: return "Razor Sharp Shots";
                case 3: return "Spike-o-pult";
                case 4: return "Juggernaut";
                default: return "No Upgrade";
            }
        }
        else if (path == "Path2")
        {
            switch (path2Level)
            {
                case 1: return "Long Range Darts";
                case 2: return "Enhanced Eyesight";
                case 3: return "Triple Darts";
                case 4: return "Super Monkey Fan Club";
                default: return "No Upgrade";
            }
        }

        return "No Upgrade";
    }

    public int GetNextUpgradePrice(string path)
    {
        string nextUpgradeName = GetNextUpgradeName(path);

        // A maxed path costs 0 without looking in the price table.
        if (nextUpgradeName == "Max Level")
        {
            return 0;
        }

        return upgradeManagerMedium.upgradePrices[nextUpgradeName];
    }


    public int CalculateSellValue()
    {
        
        // Refunds 70 percent of all money put in, rounded: baseCost 200 plus 100 spent on upgrades
        // gives 300 * 0.7 = 210.
        return Mathf.RoundToInt((baseCost + upgradeCostSpent) * 0.7f);
    }
    public void SellTower()
    {
        int sellValue = CalculateSellValue();
        resourceManagerMedium.moneyAmount += sellValue;
        resourceManagerMedium.UpdateUI();
        // The selection is cleared before the object is destroyed so the manager no longer refers
        // to this tower.
        upgradeManagerMedium.DeselectTower();
        Destroy(gameObject);
    }

    /// <summary>
    /// The base version only refreshes the range display, and an override can change stats first.
    /// Any new attackRange set before this call is reflected in the indicator's scale.
    /// </summary>
    protected virtual void ApplyUpgrade(string upgradeName)
    {
        
        UpdateRangeIndicator();
    }

    protected void UpdateRangeIndicator()
    {
        if (rangeIndicator != null)
        {
            // The indicator's local scale equals attackRange: an attackRange of 1.5 gives a scale
            // of 1.5 on x and y.
            float newScale = attackRange * 1f; 
            rangeIndicator.transform.localScale = new Vector3(newScale, newScale, 1f);
           
            
            rangeIndicator.UpdateRange();
        }
        else
        {
            Debug.LogWarning("Range indicator is not assigned.");
        }
    }

    public void ShowRangeIndicator()
    {
        if (rangeIndicator != null)
        {
            rangeIndicator.Show(); 
        }
    }

    public void HideRangeIndicator()
    {
        if (rangeIndicator != null)
        {
            rangeIndicator.Hide(); 
        }
    }

    public void AddPop()
    {
        // The upgrade manager's pop display is refreshed only when a manager was found.
        pops += 1;
        if (upgradeManagerMedium != null)
        {
            upgradeManagerMedium.UpdatePopsText();
        }
    }
}
