using UnityEngine;

public class RangeIndicator : MonoBehaviour
{
    private Tower tower; // Reference to the tower this indicator is attached to

    /// <summary>
    /// If the indicator is not under a Tower, it stays unsized until Initialize supplies one.
    /// </summary>
    private void Start()
    {
        tower = GetComponentInParent<Tower>();
        if (tower == null)
        {
            Debug.LogWarning("Tower reference is missing on RangeIndicator.");
            return;
        }

        UpdateRange();
    }

    public void Initialize(Tower towerReference) // To be called when a tower is placed
    {
        tower = towerReference;
        UpdateRange();
        Show();
    }

    public void UpdateRange()
    {
        if (tower != null)
        {
            // The scale is taken as a diameter, which assumes the sprite is one unit across; range
            // 1 gives scale 2.
            float newRange = tower.attackRange * 2f; // Diameter of the circle is twice the radius
            transform.localScale = new Vector3(newRange, newRange, 1); // Adjust the scale of the range circle
            // Keeps the circle centred on the tower.
            transform.localPosition = Vector3.zero;
        }
        else
        {
            Debug.LogWarning("Tower reference is missing on RangeIndicator.");
        }
    }

    public void Show() // Show the range indicator
    {
        gameObject.SetActive(true);
    }

    public void Hide() // Hide the range indicator
    {
        gameObject.SetActive(false);
    }
}
