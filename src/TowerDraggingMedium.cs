/*
 * Lets the player drag a tower icon onto the map. Starting a drag spawns a tower clone, each drag
 * step moves it to the pointer and tints it green or red by validity, and releasing either commits
 * the placement or destroys the clone. Validity combines an overlap check against other towers and
 * blocked areas with an optional bounds rectangle checked in screen space. currentClone is the
 * state the three drag handlers share, and it is cleared once a tower is placed.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class TowerDraggingMedium : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private Transform parentBeforeDrag;
    private Canvas canvas;
    public GameObject towerPrefab;
    private GameObject currentClone;
    /// <summary>
    /// Gets an entry at the start of each drag, whether or not the drop is later kept.
    /// </summary>
    public List<GameObject> towerClones = new List<GameObject>();

    public ResourcesMediumManagement resourceManagementScript;
    public GameObject upgradePanel;

    public RectTransform mapBounds;

    [SerializeField]
    public float moneyAmount = 650;
    [SerializeField]
    public float towerAmount;

    [SerializeField]
    public TextMeshProUGUI moneyText;

    [SerializeField]
    public ParticleSystem smokeplacement;

    /// <summary>
    /// Reused buffer for the placement overlap test, so only the first ten colliders found are
    /// examined.
    /// </summary>
    private Collider2D[] overlapResults = new Collider2D[10];

    private bool canTowerAttack = false;
    private bool isValidPlacement;  

    private void Awake()
    {
        canvas = GetComponentInParent<Canvas>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        canTowerAttack = false;
        parentBeforeDrag = transform.parent;

        currentClone = Instantiate(towerPrefab, transform.position, Quaternion.identity);

        towerClones.Add(currentClone);
       
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The screen point becomes a world point, and assigning it to a Vector2 drops its z value.
        Vector2 position = Camera.main.ScreenToWorldPoint(eventData.position);

        currentClone.transform.position = position;

        currentClone.transform.SetAsLastSibling();

        isValidPlacement = ValidatePlacement(currentClone.transform.position);
        UpdatePlacementVisuals();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.SetParent(parentBeforeDrag);

        if (currentClone != null)
        {
            // isValidPlacement was last set during OnDrag, so the drop uses the same result the
            // final tint showed.
            if (isValidPlacement && IsInsideMapBounds(currentClone.transform.position))
            {
                // Final placement
                canTowerAttack = true;
                currentClone.GetComponent<SpriteRenderer>().color = Color.white; // Change color to indicate final position
                // PlaceTower charges baseCost itself and destroys the clone when money is short.
                // It only acts while isPlaced is false, so isPlaced has to be set after this call,
                // not before.
                currentClone.GetComponent<TowerMedium>().PlaceTower(upgradePanel);
                currentClone.GetComponent<TowerMedium>().isPlaced = true;
                // Clearing the reference keeps later drags and tint updates from touching the
                // placed tower.
                currentClone = null;
                resourceManagementScript.TowerPurchasing(towerAmount);
                smokeplacement.Play();
            }
            else
            {
                // Cancel placement
                Destroy(currentClone);
            }
        }
    }

    bool ValidatePlacement(Vector3 position)
    {
        

        int numOverlaps = Physics2D.OverlapCircleNonAlloc(position, 0.5f, overlapResults);

        for (int i = 0; i < numOverlaps; i++)
        {
            // The clone's own collider is skipped, otherwise every position would look blocked.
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

    void UpdatePlacementVisuals()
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

    bool IsInsideMapBounds(Vector2 position)
    {
        if (mapBounds == null)
        {
            // With no bounds rectangle assigned, any position counts as inside.
            return true; 
        }

       
        // The world position is turned into a screen point; the null camera treats the canvas as
        // screen-space overlay.
        return RectTransformUtility.RectangleContainsScreenPoint(mapBounds, Camera.main.WorldToScreenPoint(position), null);
    }

   
}
