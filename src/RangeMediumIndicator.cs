/*
 * Child circle that shows its parent tower's range: it finds the tower once in Start, sizes
 * itself, then stays hidden until Show is called.
 */
using UnityEngine;

public class RangeMediumIndicator : MonoBehaviour
{
    private TowerMedium towerMedium;

    void Start()
    {
        towerMedium = GetComponentInParent<TowerMedium>();
        UpdateRange();
        gameObject.SetActive(false);
    }

    public void UpdateRange()
    {
        if (towerMedium != null)
        {
            // attackRange is a radius, so the diameter sets the scale: a range of 3 gives 6.
            float scale = towerMedium.attackRange * 2;
            transform.localScale = new Vector3(scale, scale, 1);
            transform.localPosition = Vector3.zero;
        }
        else
        {
            Debug.LogWarning("Tower reference is missing on RangeIndicator for the medium level , be warned!.");
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
