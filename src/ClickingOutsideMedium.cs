using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickingOutsideMedium : MonoBehaviour
{
    public GameObject upgradePanel;    
    public GameObject roundUIPanel;     

    private UpgradesMediumManager upgradeManager;
    private bool isClickingTower = false; 

    void Start()
    {
        upgradeManager = FindObjectOfType<UpgradesMediumManager>();
    }

    void Update()
    {
        // check if  player has clicked somewhere but not on a  UI button 
        if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject())
        {
            // If we are not clicking a tower, we deselect everything.
            if (!isClickingTower)
            {
                // Close the upgrade panel 
                upgradePanel.SetActive(false);

                // Show the round UI panel again
                roundUIPanel.SetActive(true);

                // Deselect the tower
                upgradeManager.DeselectTower();
            }

            // Reset the flag after checking 
            isClickingTower = false; 
        }
    }

    // Method to check if the mouse/touch is over a UI object (this includes buttons )
    private bool IsPointerOverUIObject()
    {
        // Any UI element under the pointer counts, so clicks on panels as well as buttons never
        // close the upgrade panel.
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;

        List<RaycastResult> raycastResults = new List<RaycastResult>();

        // Perform the raycast to check if the pointer is over any UI elements
        EventSystem.current.RaycastAll(eventData, raycastResults);

        // Return true if the pointer is over a UI element 
        return raycastResults.Count > 0;
    }

    // Method to be called externally when the player clicks a tower (to set isClickingTower flag)
    public void TowerClicked()
    {
        // Set by the tower's click handler so that the same mouse-down, checked in Update, does
        // not immediately deselect it.
        isClickingTower = true; 
        roundUIPanel.SetActive(false);
    }
}
