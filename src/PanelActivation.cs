/*
 * Shows one level panel and hides the others: ActivateEasyLevel enables EasyLevel,
 * ActivateMediumLevel enables MediumLvl, and both hide HardLvl.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelActivation : MonoBehaviour
{
    [SerializeField] public GameObject EasyLevel;
    [SerializeField] public GameObject MediumLvl;
    [SerializeField] public GameObject HardLvl;

    public void ActivateEasyLevel()
    {
        EasyLevel.gameObject.SetActive(true);
        MediumLvl.gameObject.SetActive(false);
        HardLvl.gameObject.SetActive(false);
    }

    public void ActivateMediumLevel()
    {
        MediumLvl.gameObject.SetActive(true);
        EasyLevel.gameObject.SetActive(false);
        HardLvl.gameObject.SetActive(false);
    }
}
