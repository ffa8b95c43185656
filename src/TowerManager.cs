using UnityEngine;

public class TowerManager : MonoBehaviour
{
    private Tower selectedTower; // Reference to the currently selected tower

    private void Update()
    {
        // A left click on empty space keeps the current selection; only a right click clears it.
        if (Input.GetMouseButtonDown(0)) // Left mouse click
        {
            SelectTower();
        }
        else if (Input.GetMouseButtonDown(1)) // Right mouse click
        {
            if (selectedTower != null)
            {
                DeselectTower();  // Deselect the current tower
            }
        }
    }

    private void SelectTower()
    {
        // A zero-direction ray only finds colliders under the cursor point.
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        if (hit.collider != null)
        {
            Tower tower = hit.collider.GetComponent<Tower>();
            if (tower != null)
            {
                // The previous tower is closed before switching, so only one panel is open at a
                // time; a sold one is gone and is left alone.
                if (selectedTower != null)
                {
                    selectedTower.DisplayUpgradePanel(false);
                    selectedTower.rangeIndicator?.GetComponent<RangeIndicator>().Hide();
                }

                // Update the selected tower
                selectedTower = tower;
                selectedTower.DisplayUpgradePanel(true);
                selectedTower.rangeIndicator?.GetComponent<RangeIndicator>().Show();
            }
        }
    }

    private void DeselectTower()
    {
        if (selectedTower != null)
        {
            selectedTower.DisplayUpgradePanel(false);
            selectedTower.rangeIndicator?.GetComponent<RangeIndicator>().Hide();
            // Cleared so that the next right click does nothing until a new tower is chosen.
            selectedTower = null;
        }
    }
}
