/*
 * Shows a text panel describing a tower while the pointer is over its UI element and hides it when
 * the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class TowerHoverInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Tower Info")]
    public string towerName;
    public int towerPrice;
    public string towerDescription;

    [Header("UI Elements")]
    public GameObject infoPanel;
    public TextMeshProUGUI infoText;

    private void Start()
    {
        if (infoPanel != null)
        {
            infoPanel.SetActive(false);
        }
        else
        {
            Debug.LogError("InfoPanel is not assigned in the Inspector.");
        }

        // Falls back to the first TextMeshProUGUI under the panel when none was assigned.
        if (infoText == null && infoPanel != null)
        {
            infoText = infoPanel.GetComponentInChildren<TextMeshProUGUI>();
            if (infoText == null)
            {
                Debug.LogError("InfoText is not assigned and could not be found as a child of the InfoPanel.");
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData) // Method for when the mouse enters the tower button
    {
        // Both checks keep a missing panel or text from throwing each time the pointer enters.
        if (infoPanel != null && infoText != null)
        {
            // The $ before the brace is a literal character, so a price of 280 shows as Price:
            // $280.
            infoText.text = $"{towerName}\nPrice: ${towerPrice}\n\n{towerDescription}";
            infoPanel.SetActive(true);
        }
    }
    public void OnPointerExit(PointerEventData eventData) // Method for when the mouse leaves the tower button
    {
        if (infoPanel != null)
        {
            infoPanel.SetActive(false);
        }
    }
}
