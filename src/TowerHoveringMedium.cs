/*
 * Shows a tooltip panel with a tower's name and description while the pointer is over this object
 * and hides it when the pointer leaves. Start hides the panel and, if no text component was
 * assigned, looks for one among the panel's children.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class TowerHoveringMedium : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Tower Info")]
    public string towerName;
    public string towerDescription;

    [Header("UI Elements")]
    public GameObject infoPanel;
    public TextMeshProUGUI infoText;

    void Start()
    {
        if (infoPanel != null)
        {
            infoPanel.SetActive(false);
        }
        else
        {
            Debug.LogError("InfoPanel is not assigned in the Inspector.");
        }

        if (infoText == null && infoPanel != null)
        {
            infoText = infoPanel.GetComponentInChildren<TextMeshProUGUI>();
            if (infoText == null)
            {
                Debug.LogError("InfoText is not assigned and could not be found as a child of the InfoPanel.");
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Both references are checked because Start can leave either one unset.
        if (infoPanel != null && infoText != null)
        {
            
            infoText.text = towerName + "\n" + towerDescription;
            infoPanel.SetActive(true);
        }
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (infoPanel != null)
        {
            infoPanel.SetActive(false);
        }
    }
}
