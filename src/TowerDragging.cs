/*
 * Lets a shop icon be dragged onto the map. Starting a drag spawns a tower clone, and dragging
 * moves it and tints it green or red. The tint shows whether it clears other towers and blocked
 * areas and lies inside mapBounds. Releasing either places the clone and pays for it, or destroys
 * it. After each drop, the super monkey button is shown only if some DartMonkey has path 2 level 3
 * or more.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TowerDragging : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private Transform parentBeforeDrag;
    private Canvas canvas;

    public GameObject towerPrefab;
    private GameObject currentClone;

    public ResourceManagement resourceManagementScript;
    public GameObject upgradePanel; 
    public List<GameObject> towerClones = new List<GameObject>();

    
    [SerializeField] public float moneyAmount=650;
    [SerializeField] public float towerAmount;
    [SerializeField] public TextMeshProUGUI moneyText;
    [SerializeField] public ParticleSystem smokeplacement;
    
    public RectTransform mapBounds;

    /// <summary>
    /// This is the buffer for the overlap test, so at most 10 colliders are examined per check.
    /// </summary>
    private Collider2D[] overlapResults = new Collider2D[10];
    private bool isValidPlacement;

    void Awake()
    {
        canvas = GetComponentInParent<Canvas>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        parentBeforeDrag = transform.parent;
        currentClone = Instantiate(towerPrefab, transform.position, Quaternion.identity);
        // Every spawned clone is recorded here, including clones later destroyed after an invalid
        // drop.
        towerClones.Add(currentClone);

        Tower towerComponent = currentClone.GetComponent<Tower>();
        if (towerComponent != null && towerComponent.rangeIndicator != null)
        {
            towerComponent.ShowRangeIndicator();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Storing the result in a Vector2 drops the z that ScreenToWorldPoint takes from the
        // camera, so the clone sits at z = 0.
        Vector2 worldPosition = Camera.main.ScreenToWorldPoint(eventData.position);
        currentClone.transform.position = worldPosition;
        currentClone.transform.SetAsLastSibling();

        isValidPlacement = ValidatePlacement(currentClone.transform.position);

        UpdatePlacementVisuals();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.SetParent(parentBeforeDrag);

        if (currentClone != null)
        {
            // The bounds are tested again here because isValidPlacement only reflects the overlap
            // test from the last OnDrag.
            if (isValidPlacement && IsInsideMapBounds(currentClone.transform.position))
            {
                Tower towerComponent = currentClone.GetComponent<Tower>();
                if (towerComponent != null)
                {
                    currentClone.GetComponent<SpriteRenderer>().color = Color.white;
                    towerComponent.PlaceTower(upgradePanel);

                    towerComponent.isPlaced = true;

                    // Hide the range indicator after placing the tower
                    towerComponent.HideRangeIndicator();
                }
                // Cleared so the placed tower is no longer treated as the drag clone.
                currentClone = null;
                // The price is charged only after the tower has been placed.
                resourceManagementScript.TowerPurchasing(towerAmount);
                smokeplacement.Play();
            }
            else
            {
                Destroy(currentClone);
            }
        }

        // Any DartMonkey's Start may hide the button it holds. Visibility is therefore rebuilt
        // from all DartMonkeys after every drop, whether placed or not.
        bool hasSuperMonkeyMaterial = false;
        foreach (DartMonkey monkey in FindObjectsOfType<DartMonkey>())
        {
            if (monkey.path2Level >= 3)
            {
                hasSuperMonkeyMaterial = true;
                break;
            }
        }

        if (hasSuperMonkeyMaterial && UpgradeManager.Instance.GetSuperMonkeyButton() != null)
        {
            UpgradeManager.Instance.GetSuperMonkeyButton().gameObject.SetActive(true);
        }
        else if (UpgradeManager.Instance.GetSuperMonkeyButton() != null)
        {
            UpgradeManager.Instance.GetSuperMonkeyButton().gameObject.SetActive(false);
        }
    }

    private bool ValidatePlacement(Vector3 position)
    {
        // Overlaps within 0.5 units of the position count, and any collider tagged Tower or
        // InvalidPlacement blocks placement.
        int hitCount = Physics2D.OverlapCircleNonAlloc(position, 0.5f, overlapResults);
        for (int i = 0; i < hitCount; i++)
        {
            // The clone's own collider is ignored so it does not block itself.
            if (overlapResults[i].gameObject != currentClone)
            {
                if (overlapResults[i].CompareTag("Tower") || overlapResults[i].CompareTag("InvalidPlacement"))
                {
                    return false;
                }
            }
        }
        return true;
    }

    private void UpdatePlacementVisuals()
    {
        if (currentClone != null)
        {
            if (isValidPlacement && IsInsideMapBounds(currentClone.transform.position))
            {
                currentClone.GetComponent<SpriteRenderer>().color = Color.green;
            }
            else
            {
                currentClone.GetComponent<SpriteRenderer>().color = Color.red;
            }
        }
    }

    private bool IsInsideMapBounds(Vector2 position)
    {
        if (mapBounds == null)
        {
            return true; // If mapBounds isn't set, assume it's valid
        }

        // The world position is turned into the screen point the rect test expects.
        return RectTransformUtility.RectangleContainsScreenPoint(mapBounds, Camera.main.WorldToScreenPoint(position), null);
    }
}
