/*
 * Tracks one selected tower from raw mouse input. A left click over a collider carrying
 * TowerMedium selects that tower and shows its upgrade panel and range, while a right click hides
 * them and clears the selection. A left click on empty space leaves the current selection as it
 * is.
 */
using UnityEngine;

public class TowerMediumManager : MonoBehaviour
{
    private TowerMedium selectedtowerMedium;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            SelectTower();
        }
        else if (Input.GetMouseButtonDown(1))
        {
            if (selectedtowerMedium != null)
            {
                DeselectTower();
            }
        }
    }

    void SelectTower()
    {
        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A ray with zero direction only reports the collider lying under the mouse point.
        RaycastHit2D hit = Physics2D.Raycast(mousePosition, Vector2.zero);
        if (hit.collider != null)
        {
            TowerMedium tower = hit.collider.GetComponent<TowerMedium>();
            if (tower != null)
            {
                // The old selection's panel and range are hidden before switching, so only one
                // tower shows its panel at a time; a sold one is gone and is left alone.
                if (selectedtowerMedium != null)
                {
                    selectedtowerMedium.DisplayUpgradePanel(false);
                    selectedtowerMedium.rangeIndicator?.GetComponent<RangeMediumIndicator>().Hide();
                }

                selectedtowerMedium = tower;
                selectedtowerMedium.DisplayUpgradePanel(true);
                selectedtowerMedium.rangeIndicator?.GetComponent<RangeMediumIndicator>().Show();
            }
        }
    }

    void DeselectTower()
    {
        if (selectedtowerMedium != null)
        {
            selectedtowerMedium.DisplayUpgradePanel(false);
            selectedtowerMedium.rangeIndicator?.GetComponent<RangeMediumIndicator>().Hide();
            selectedtowerMedium = null;
        }
    }
}
