/*
 * Hides the upgrade panel, brings back the round panel and tells UpgradeManager to drop its
 * selection whenever the left mouse button goes down anywhere other than over UI. TowerClicked
 * marks the next such click as a tower click, so the panel that tower click opened is not hidden
 * by it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ClickOutsideToHide : MonoBehaviour
{
    public GameObject upgradePanel;
    public GameObject roundUIPanel;
    private UpgradeManager upgradeManager;
    private bool isClickingTower = false;

    void Start()
    {
        upgradeManager = FindObjectOfType<UpgradeManager>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!IsPointerOverUIObject())
            {
                // The flag is cleared after every non-UI click, so one TowerClicked call spares
                // exactly one click.
                if (!isClickingTower)
                {
                    upgradePanel.SetActive(false);
                    roundUIPanel.SetActive(true);
                    upgradeManager.DeselectTower();
                }
                isClickingTower = false;
            }
        }
    }

    private bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = Input.mousePosition;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }

    public void TowerClicked()
    {
        isClickingTower = true;
        roundUIPanel.SetActive(false);
    }
}
