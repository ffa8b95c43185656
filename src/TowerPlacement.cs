/*
 * Shows a hover panel while the mouse is over this object's collider, unless the pointer is over
 * UI. Also offers a map-bounds test, finding the bounds rect by the MapBounds tag when none is
 * assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class TowerPlacement : MonoBehaviour
{
    public List<GameObject> hoveredTowers = new List<GameObject>(9); 

    private Canvas canvas;
    private RectTransform rectTransform;

    public GameObject panelType;
    private GameObject currentTower;

    public RectTransform mapBounds;

    void Start()
    {
        if (panelType != null)
        {
            panelType.SetActive(false); 
        }

        // Find the map bounds if not set
        if (mapBounds == null)
        {
            // The ?. leaves mapBounds null when no object has the MapBounds tag.
            mapBounds = GameObject.FindWithTag("MapBounds")?.GetComponent<RectTransform>();
            if (mapBounds == null)
            {
                Debug.LogError("MapBounds is not assigned and could not be found by tag.");
            }
        }
    }
    
    void OnMouseEnter()
    {
        // IsPointerOverGameObject is true over any UI element, so hovering through a UI panel
        // leaves the hover panel hidden.
        if (IsPointerOverUIObject())
        {
            return;
        }
        if (panelType != null)
        {
            panelType.SetActive(true);
        }
        hoveredTowers.Add(currentTower);
    }

    void OnMouseExit()
    {
        if (panelType != null)
        {
            panelType.SetActive(false);
        }
        hoveredTowers.Remove(currentTower);
    }

    void Update()
    {
        if(hoveredTowers.Count == 0){
            foreach(GameObject tower in hoveredTowers){
                TowerPlacement towerPlacement = tower.GetComponent<TowerPlacement>();
                if (towerPlacement != null && towerPlacement.panelType != null)
                {
                    towerPlacement.panelType.SetActive(false);
                }
            }
        }
    }

    private bool IsPointerOverUIObject()
    {
        return EventSystem.current.IsPointerOverGameObject(); // Check if pointer is over a UI element
    }

    public bool IsInsideMapBounds(Vector2 position)
    {
        if (mapBounds == null)
        {
            return true;  // If mapBounds isn't set, assume it's valid.
        }

        // Unlike in TowerDragging, position is used directly as a screen point. The null camera
        // treats mapBounds as a Screen Space Overlay rect.
        return RectTransformUtility.RectangleContainsScreenPoint(mapBounds, position, null);
    }

    public void PlaceTower(Vector2 position)
    {
        // An out-of-bounds position only logs a message and returns.
        if (!IsInsideMapBounds(position))
        {
            Debug.Log("Cannot place the tower outside of map bounds.");
            return;
        }
    }
}
